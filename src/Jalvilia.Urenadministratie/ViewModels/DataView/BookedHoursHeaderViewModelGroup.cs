/*
 * Extends a booked-hours date group with the colour and font attributes used to style its daily
 * total.
 */
using Xamarin.Forms;

using Jalvilia.Urenadministratie.ViewModels.Data;


namespace Jalvilia.Urenadministratie.ViewModels.DataView
{
    public class BookedHoursHeaderViewModelGroup : BookedHoursViewModelGroup
    {
        public Color DailyTotalHoursColor { get; set; }
        public FontAttributes DailyTotalHoursFonAttrs { get; set; }
    }
}
