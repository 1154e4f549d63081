/*
 * Makes booked-hours groups header groups and flags a day whose booked total falls short of the
 * expected hours by setting its total's colour and font weight.
 */
using Xamarin.Forms;
using Jalvilia.Urenadministratie.Manager;
using Jalvilia.Urenadministratie.ViewModels.Data;
using Jalvilia.Urenadministratie.ViewModels.DataView;

namespace Jalvilia.Urenadministratie.ViewModels
{
	public class BookedHoursHeaderViewModel : BookedHoursViewModel
    {
		public BookedHoursHeaderViewModel(HoursRegistrationManager manager) : base(manager)
		{
		}

		/// <summary>
		/// Groups are created as header groups so that the casts in SetHeaderHighlight find that
		/// type; any other group type would make `as` yield null there.
		/// </summary>
		protected override BookedHoursViewModelGroup CreateViewModelGroup ()
		{
			return new BookedHoursHeaderViewModelGroup ();
		}

		protected override void SetHeaderHighlight(BookedHoursViewModelGroup bhvmGroup, double dailyTotalHours, double expectedTotalHours)
		{
			// Only a strict shortfall is flagged: 6.5 of 8 hours gets the hex colour and bold,
			// while exactly 8 of 8 stays white and normal.
			if (dailyTotalHours < expectedTotalHours)
			{
				(bhvmGroup as BookedHoursHeaderViewModelGroup).DailyTotalHoursColor = Color.FromHex ("CF0D2C");
				(bhvmGroup as BookedHoursHeaderViewModelGroup).DailyTotalHoursFonAttrs = FontAttributes.Bold;
			}
			else
			{
				(bhvmGroup as BookedHoursHeaderViewModelGroup).DailyTotalHoursColor = Color.White;
				(bhvmGroup as BookedHoursHeaderViewModelGroup).DailyTotalHoursFonAttrs = FontAttributes.None;
			}
		}

	}
}
