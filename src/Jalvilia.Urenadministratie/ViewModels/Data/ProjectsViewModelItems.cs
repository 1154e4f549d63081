/*
 * List data for choosing a project: groups collect entries under a company or type heading, and
 * each entry carries its identifiers, display name and, through the base class, its work codes.
 */
using System.Collections.ObjectModel;

using Jalvilia.Urenadministratie.Model;


namespace Jalvilia.Urenadministratie.ViewModels.Data
{
    public class ProjectsViewModelGroup : ObservableCollection<ProjectsViewModelItem>
    {
        public string CompanyOrType { get; set; }
    }


    public class ProjectsViewModelItem : BaseViewModelItem
    {
        public string ProjectGuid { get; set; }
        public string CompanyGuid { get; set; }
        public string ProjectName { get; set; }
        public string ProjectId { get; set; }
    }
}
