/*
 * List data for choosing a task: groups collect entries under a project type heading, and each
 * entry carries task and project identifiers, display text, a planned/booked time string and,
 * through the base class, its work codes.
 */
using System.Collections.ObjectModel;

using Jalvilia.Urenadministratie.Model;


namespace Jalvilia.Urenadministratie.ViewModels.Data
{
    public class TasksViewModelGroup : ObservableCollection<TasksViewModelItem>
    {
        public string ProjectType { get; set; }
    }


    public class TasksViewModelItem : BaseViewModelItem
    {
        public string TaskGuid { get; set; }
        public string ProjectGuid { get; set; }
        public string CompanyName { get; set; }
        public string Description { get; set; }
        public string PlannedBookedTimes { get; set; }
    }
}
