/*
 * Loads projects through HoursRegistrationManager, grouped by company or type, for a picker view,
 * and reports the chosen project onward. Initialize fetches only while no project is selected, and
 * ProjectsSearchCommand fetches again using the typed search text. Search4Projects clears the
 * selection and the list before calling the service and rebuilds the groups on success. A failure
 * is forwarded through NotifyView. NotifyViewModels stores the chosen item and raises
 * NotifyAddHoursViewModel. Reset clears the selection so the next Initialize fetches again.
 */
using Jalvilia.Urenadministratie.Manager;
using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ViewModels.Data;
using Jalvilia.Urenadministratie.ViewModels.Response;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Jalvilia.Urenadministratie.ViewModels
{
	public class ProjectsViewModel : INotifyPropertyChanged
{
        private HoursRegistrationManager ownManager;

        private bool isBusyCallingService;

        private bool isShowingProjectsFinder;
        private string projectSearchItem;
        private ObservableCollection<ProjectsViewModelGroup> groupedProjects;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler NotifyView;
        public event EventHandler NotifyAddHoursViewModel;

        public ICommand ProjectsSearchCommand { get; protected set; }

        /// <summary>
        /// projectType is captured by the search command and also stored as ProjectSelectionType.
        /// </summary>
        public  ProjectsViewModel(HoursRegistrationManager manager, string projectType)
		{
            ownManager = manager;

            BusyCallingService = false;
            ShowProjectsFinder = false;
            EnteredSearchItem = string.Empty;
            ProjectsPerCompanyOrType = new ObservableCollection<ProjectsViewModelGroup>();
            ProjectSelectionType = projectType;
            ProjectsSearchCommand = new Command(async nothing =>
            {
                BusyCallingService = true;

                // The search command passes isDiversProject as false, whatever Initialize was last
                // called with.
                BaseResult result = await Search4Projects(projectType, false, EnteredSearchItem);

                BusyCallingService = false;

                // Search4Projects returns a result only on failure, so Success is false whenever
                // the event fires.
                if (NotifyView != null && result != null)
                {
                    EventArgs eventArgs = new DisplayMessageEventArgs { Success = false, LoginFailed = result.LoginFailed, DisplayMessage = result.Message };
                    NotifyView(this, eventArgs);
                }
            });
        }

        /// <summary>
        /// Clearing SelectedItem lets the next Initialize fetch again. The list can be null after a
        /// failed search, hence the null-conditional Clear.
        /// </summary>
        public void Reset()
        {
            SelectedItem = null;
            BusyCallingService = false;
            ShowProjectsFinder = false;
            EnteredSearchItem = string.Empty;

            ProjectsPerCompanyOrType?.Clear();
        }

        /// <summary>
        /// Declared async void, so callers cannot await the fetch. If a project is already
        /// selected, nothing changes, including the finder visibility.
        /// </summary>
        public async void Initialize(string projectType, bool isDiversProject, bool showProjectsFinder = false)
        {
            // Alleen projecten ophalen als er nog geen project is geselecteerd.
            if (SelectedItem == null)
            {
                ShowProjectsFinder = showProjectsFinder;
                EnteredSearchItem = string.Empty;

                BusyCallingService = true;

                BaseResult result = await Search4Projects(projectType, isDiversProject);

                BusyCallingService = false;

                if (NotifyView != null && result != null)
                {
                    EventArgs eventArgs = new DisplayMessageEventArgs { Success = false, LoginFailed = result.LoginFailed, DisplayMessage = result.Message };
                    NotifyView(this, eventArgs);
                }
            }
        }

        private async System.Threading.Tasks.Task<BaseResult> Search4Projects(string projectType, bool isDiversProject, string searchItem = null)
        {
            BaseResult result = null;

            // The view sees no selection and no list while the fetch runs. After a failure,
            // ProjectsPerCompanyOrType stays null.
            SelectedItem = null;
            ProjectsPerCompanyOrType = null;

            BaseResult response = await ownManager.GetProjects(projectType, isDiversProject, searchItem);
            if (response.Failed)
            {
                result = response;
            }
            else
            {
                // Nu de View Models vullen.
                UserProjects pProjects = response as UserProjects;
                ObservableCollection<ProjectsViewModelGroup> ocPvmGroups = new ObservableCollection<ProjectsViewModelGroup>();
                // Each dictionary key becomes one group holding that key's projects.
                foreach (var companyProjects in pProjects.ProjectsPerCompanyOrType)
                {
                    string companyName = companyProjects.Key;
                    var projects = companyProjects.Value;

                    ProjectsViewModelGroup pvmGroup = new ProjectsViewModelGroup();

                    foreach (var project in projects)
                    {
                        pvmGroup.Add(new ProjectsViewModelItem
                        {
                            ProjectGuid = isDiversProject ? null : project.ProjectGuid.ToString(),
                            CompanyGuid = isDiversProject ? project.CompanyGuid.ToString() : null,
                            WorkCodes = new ObservableCollection<WorkCodeItem>(project.WorkCodes),
                            ProjectName = project.ProjectName,
                            ProjectId = project.ProjectId
                        });
                    }
                    // Keys must be non-empty, since the first character is read to capitalise it.
                    pvmGroup.CompanyOrType = char.ToUpper(companyName[0]) + companyName.Substring(1);
                    ocPvmGroups.Add(pvmGroup);
                }
                ProjectsPerCompanyOrType = ocPvmGroups;
            }

            return result;
        }

        public string ProjectSelectionType { get; private set; }

        /// <summary>
        /// Set only by NotifyViewModels, and cleared by Reset and every search.
        /// </summary>
        public ProjectsViewModelItem SelectedItem { get; private set; }

        public bool BusyCallingService
        {
            get
            {
                return isBusyCallingService;
            }
            set
            {
                if (isBusyCallingService != value)
                {
                    isBusyCallingService = value;
                    OnPropertyChanged("BusyCallingService");
                    // SearchButtonEnabled is derived from this flag, so its change is announced
                    // here too.
                    OnPropertyChanged("SearchButtonEnabled");
                }
            }
        }
        public bool SearchButtonEnabled
        {
            get
            {
                // Alleen 'Zoeken' als er niet even wordt gezocht, voorkomt 'dubbel zoeken'
                return !BusyCallingService;
            }
        }
        public bool ShowProjectsFinder
        {
            get
            {
                return isShowingProjectsFinder;
            }
            set
            {
                if (isShowingProjectsFinder != value)
                {
                    isShowingProjectsFinder = value;
                    OnPropertyChanged("ShowProjectsFinder");
                }
            }
        }
        public string EnteredSearchItem
        {
            get
            {
                return projectSearchItem;
            }
            set
            {
                if (projectSearchItem != value)
                {
                    projectSearchItem = value;
                    OnPropertyChanged("EnteredSearchItem");
                }
            }
        }
        public ObservableCollection<ProjectsViewModelGroup> ProjectsPerCompanyOrType
        {
            get
            {
                return groupedProjects;
            }
            set
            {
                if (groupedProjects != value)
                {
                    groupedProjects = value;
                    OnPropertyChanged("ProjectsPerCompanyOrType");
                }
            }
        }

        private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
        }

        /// <summary>
        /// The selection is stored only when a listener is attached. Listeners get this view model
        /// as sender and null args, so they read SelectedItem.
        /// </summary>
        public void NotifyViewModels(ProjectsViewModelItem selectedItem)
        {
            // Geselecteerd project in ViewModel zetten
            if (selectedItem != null && NotifyAddHoursViewModel != null)
            {
                SelectedItem = selectedItem;

                NotifyAddHoursViewModel(this, null);
            }
        }
    }
}
