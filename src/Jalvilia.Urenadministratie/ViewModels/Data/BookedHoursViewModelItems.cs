/*
 * Display data for the booked-hours list: each group is one date with its daily total, and its
 * items carry preformatted text plus the commands for editing or deleting that entry.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;


namespace Jalvilia.Urenadministratie.ViewModels.Data
{
    public class BookedHoursViewModelGroup : ObservableCollection<BookedHoursViewModelItem>
    {
        public string Date { get; set; }
        public string DailyTotalHours { get; set; }
    }


    public class BookedHoursViewModelItem
    {
        public int ID { get; set; }
        public string ProjectTitle { get; set; }
        public string Description { get; set; }
        public string TimeDuration { get; set; }
        public string Distance { get; set; }
        public ICommand EditBookedItemCommand { get; set; }
        public ICommand DeleteBookedItemCommand { get; set; }
        /// <summary>
        /// Tell the view whether the edit and delete commands may be offered for this entry.
        /// </summary>
        public bool IsEditHoursAvailable { get; set; }
        public bool IsDeleteHoursAvailable { get; set; }
    }
}
