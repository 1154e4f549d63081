/*
 * Loads the tasks for a booking date through HoursRegistrationManager, grouped by project type,
 * for a picker view, and reports the chosen task onward. Initialize fetches only while no task is
 * selected. Search4Tasks clears the selection and list, calls GetTasks, and rebuilds the groups on
 * success; a failure is forwarded through NotifyView. NotifyViewModels stores the chosen task and
 * raises NotifyAddHoursViewModel. Reset clears the selection so the next Initialize fetches again.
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
	public class TasksViewModel : INotifyPropertyChanged
    {
        private HoursRegistrationManager ownManager;

        private bool isBusyCallingService;
        private ObservableCollection<TasksViewModelGroup> groupedTasks;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler NotifyView;
        public event EventHandler NotifyAddHoursViewModel;

        public TasksViewModel(HoursRegistrationManager manager)
		{
            ownManager = manager;

            BusyCallingService = false;
            TasksPerProjectType = new ObservableCollection<TasksViewModelGroup>();
        }

        /// <summary>
        /// The list can be null after a failed fetch, hence the null-conditional Clear.
        /// </summary>
        public void Reset()
        {
            SelectedItem = null;
            BusyCallingService = false;
            TasksPerProjectType?.Clear();
        }

        /// <summary>
        /// Declared async void, so callers cannot await the fetch. bookDate is passed straight to
        /// GetTasks.
        /// </summary>
        public async void Initialize(DateTime bookDate)
        {
            // Alleen taken ophalen als er nog geen taak is geselecteerd.
            if (SelectedItem == null)
            {
                BusyCallingService = true;

                BaseResult result = await Search4Tasks(bookDate);

                BusyCallingService = false;

                // A non-null result means the fetch failed.
                if (NotifyView != null && result != null)
                {
                    EventArgs eventArgs = new DisplayMessageEventArgs { Success = false, LoginFailed = result.LoginFailed, DisplayMessage = result.Message };
                    NotifyView(this, eventArgs);
                }
            }
        }

        private async System.Threading.Tasks.Task<BaseResult> Search4Tasks(DateTime bookDate)
        {
            BaseResult result = null;

            // While the fetch runs, the view sees no selection and no list. After a failure,
            // TasksPerProjectType stays null.
            SelectedItem = null;
            TasksPerProjectType = null;

            BaseResult response = await ownManager.GetTasks(bookDate);
            if (response.Failed)
            {
                result = response;
            }
            else
            {
                // Nu de View Models vullen.
                UserTasks pTasks = response as UserTasks;
                ObservableCollection<TasksViewModelGroup> ocTvmGroups = new ObservableCollection<TasksViewModelGroup>();
                // Each key (a project type) becomes one group of its tasks.
                foreach (var projectTasks in pTasks.TasksPerProject)
                {
                    string projectType = projectTasks.Key;
                    var tasks = projectTasks.Value;

                    TasksViewModelGroup tvmGroup = new TasksViewModelGroup();

                    foreach (var task in tasks)
                    {
                        tvmGroup.Add(new TasksViewModelItem
                        {
                            TaskGuid = task.TaskGuid.ToString(),
                            ProjectGuid = task.ProjectGuid.ToString(),
                            WorkCodes = new ObservableCollection<WorkCodeItem>(task.WorkCodes),
                            CompanyName = task.CompanyName,
                            Description = task.Caption,
                            PlannedBookedTimes = string.Format("(tot: {0:0.00} - {1:0.00})", task.TotalHoursPlanned, task.TotalHoursBooked)
                        });
                    }
                    // Keys must be non-empty, since the first character is read to capitalise it.
                    tvmGroup.ProjectType = char.ToUpper(projectType[0]) + projectType.Substring(1);
                    ocTvmGroups.Add(tvmGroup);
                }
                TasksPerProjectType = ocTvmGroups;
            }

            return result;
        }

        public TasksViewModelItem SelectedItem { get; private set; }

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
                }
            }
        }

        public ObservableCollection<TasksViewModelGroup> TasksPerProjectType
        {
            get
            {
                return groupedTasks;
            }
            set
            {
                if (groupedTasks != value)
                {
                    groupedTasks = value;
                    OnPropertyChanged("TasksPerProjectType");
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
        /// The selection is stored only when a listener exists. Listeners get this view model as
        /// sender and read SelectedItem.
        /// </summary>
        public void NotifyViewModels(TasksViewModelItem selectedItem)
        {
            // Geselecteerde taak in ViewModel zetten
            if (selectedItem != null && NotifyAddHoursViewModel != null)
            {
                SelectedItem = selectedItem;

                NotifyAddHoursViewModel(this, null);
            }
        }
    }
}
