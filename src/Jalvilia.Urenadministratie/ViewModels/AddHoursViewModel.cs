/*
 * Drives a form for booking new worked hours or editing an existing booking, binding date, time,
 * duration, description and distance fields and the chosen task or project with its work code. The
 * constructor subscribes to the selection events of the supplied task and project list view
 * models, so a pick in any list lands in FinalizeTaskSelected or FinalizeProjectSelected. It then
 * builds three commands: two load settings (and, for edits, the booking) through the manager, and
 * one validates and sends the entry. BookedHoursID decides whether that entry is an add or an
 * edit. Results return to the view through the Notify events, and after a successful save the form
 * is refilled with a suggested next time slot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using Jalvilia.Urenadministratie.Controller;
using Jalvilia.Urenadministratie.Manager;
using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ViewModels.Data;
using Jalvilia.Urenadministratie.ViewModels.Response;

namespace Jalvilia.Urenadministratie.ViewModels
{
  public class AddHoursViewModel : INotifyPropertyChanged
  {
    /// <summary>
    /// Child list view models keyed by string; the constructor hooks their selection events and
    /// ResetRelatedViewModels clears their selections.
    /// </summary>
    private Dictionary<string, TasksViewModel> ownTasksViewModels = null;
    private Dictionary<string, ProjectsViewModel> ownProjectsViewModels = null;
    /// <summary>
    /// Workday start and lunch break bounds as local hour and minute, with seconds dropped; they
    /// stay zero until InitializeAddHours succeeds and are read only by GetValidWorkTimes.
    /// </summary>
    private TimeSpan userStartTime;
    private TimeSpan userLunchBreakStartTime;
    private TimeSpan userLunchBreakEndTime;
    private TasksViewModelItem selTaskItem = null;
    private ProjectsViewModelItem selProjectItem = null;
    private WorkCodeItem selWorkCodeItem = null;
    private DateTime bookDate;
    private TimeSpan startTime;
    private TimeSpan stopTime;
    private string hours;
    private string minutes;
    private string description;
    private bool canEnterDistance = false;
    private string distance;

    #region Public Events
    public event PropertyChangedEventHandler PropertyChanged = null;
    public event EventHandler NotifyInitializeView = null;
    public event EventHandler NotifyFinalizeView = null;
    public event EventHandler NotifyViewTaskSelected = null;
    public event EventHandler NotifyViewProjectSelected = null;
    public event EventHandler NotifyViewWorkCodeSelected = null;
    public event EventHandler NotifyCanAddHours = null;

    #endregion Public Events

    #region Public Commands
    public ICommand InitializeAddHoursCommand { get; protected set; }
    public ICommand InitializeEditHoursCommand { get; protected set; }
    public ICommand AddHoursCommand { get; protected set; }

    #endregion Public Commands

    #region Constructor and Destructor
    /// <summary>
    /// Initialize runs before the commands are assigned, so the setters' null checks on
    /// AddHoursCommand skip ChangeCanExecute during this first reset.
    /// </summary>
    public AddHoursViewModel(HoursRegistrationManager manager, Dictionary<string, TasksViewModel> tasksViewModels, Dictionary<string, ProjectsViewModel> projectsViewModels)
    {
      ownTasksViewModels = tasksViewModels;
      if (ownTasksViewModels != null)
      {
        foreach (KeyValuePair<string, TasksViewModel> item in ownTasksViewModels)
        {
          item.Value.NotifyAddHoursViewModel += FinalizeTaskSelected;
        }
      }

      ownProjectsViewModels = projectsViewModels;
      if (ownProjectsViewModels != null)
      {
        foreach (KeyValuePair<string, ProjectsViewModel> item in ownProjectsViewModels)
        {
          item.Value.NotifyAddHoursViewModel += FinalizeProjectSelected;
        }
      }

      Initialize();

      // InitializeAddHours returns null on success, so a null EventArgs tells the view that
      // loading worked, and a DisplayMessageEventArgs always carries Success false together with
      // the failure message.
      InitializeAddHoursCommand = new Command(
      async (nothing) =>
      {
        BaseResult initAddHoursResult = await InitializeAddHours(manager);
        if (NotifyInitializeView != null)
        {
          EventArgs ea = null;
          if (initAddHoursResult != null)
          {
            ea = new DisplayMessageEventArgs()
            {
              Success = false,
              LoginFailed = initAddHoursResult.LoginFailed,
              DisplayMessage = initAddHoursResult.Message
            };
          }

          NotifyInitializeView(this, ea);
        }
      });

      // The command parameter is converted with ToString and used as the booking identifier; the
      // result is reported to the view the same way as for a new entry.
      InitializeEditHoursCommand = new Command(
      async (bookedHoursID) =>
      {
        BaseResult initEditHoursResult = await InitializeEditHours(manager, bookedHoursID.ToString());
        if (NotifyInitializeView != null)
        {
          EventArgs ea = null;
          if (initEditHoursResult != null)
          {
            ea = new DisplayMessageEventArgs()
            {
              Success = false,
              LoginFailed = initEditHoursResult.LoginFailed,
              DisplayMessage = initEditHoursResult.Message
            };
          }

          NotifyInitializeView(this, ea);
        }
      });

      // On success the form is refilled for a follow-up entry before the view is told, so the view
      // sees the reset fields when it handles NotifyFinalizeView.
      AddHoursCommand = new Command(
      async (nothing) =>
      {
        BaseResult addHoursResult = await AddHours(manager);
        if (!addHoursResult.Failed)
        {
          FinalizeAddHours();
        }

        if (NotifyFinalizeView != null)
        {
          EventArgs ea = new DisplayMessageEventArgs()
          { 
            Success = !addHoursResult.Failed,
            LoginFailed = addHoursResult.LoginFailed,
            DisplayMessage = addHoursResult.Message
          };
          NotifyFinalizeView(this, ea);
        }
      },
      (nothing) =>
      {
        // Saving needs a description when one is compulsory, a task or a project, and a work code.
        // For example, with the description compulsory and still empty this yields false whatever
        // is selected.
        bool canAddHours = ((!IsDescriptionCompulsory || !string.IsNullOrEmpty(EnteredDescription)) &&  // Description needed?
                            (SelectedTaskItem != null || SelectedProjectItem != null) && // Task / Project selected
                            SelectedWorkCodeItem != null);                               // Selected WorkCode
        // Each evaluation also raises NotifyCanAddHours, so the view hears about it whenever a
        // setter calls ChangeCanExecute.
        if (NotifyCanAddHours != null)
        {
          NotifyCanAddHours(this, new DisplayMessageEventArgs() { Success = canAddHours });
        }
        return canAddHours;
      });
    }
    #endregion Constructor and Destructor

    #region Public Properties
    public string BookedHoursID { get; private set; }
    /// <summary>
    /// These flags come from the app settings and raise no PropertyChanged, so a bound view picks
    /// up a new value only when it reads the property again.
    /// </summary>
    public bool CanEnterHoursMinutes { get; private set; }
    public bool CanEnterHoursInAdvance { get; private set; }
    public bool IsDescriptionCompulsory { get; private set; }
    public bool ShowProjectsFinder { get; private set; }

    public WorkCodeItem SelectedWorkCodeItem
    {
      get { return selWorkCodeItem; }
      // The setter skips unchanged values and re-evaluates the add command's CanExecute, because
      // the selection is part of the save condition.
      private set
      {
        if (selWorkCodeItem != value)
        {
          selWorkCodeItem = value;
          if (AddHoursCommand != null) { ((Command)AddHoursCommand).ChangeCanExecute(); }
        }
      }
    }

    public TasksViewModelItem SelectedTaskItem
    {
      get { return selTaskItem; }
      private set
      {
        if (selTaskItem != value)
        {
          selTaskItem = value;
          if (AddHoursCommand != null) { ((Command)AddHoursCommand).ChangeCanExecute(); }
        }
      }
    }

    public ProjectsViewModelItem SelectedProjectItem { get { return selProjectItem; }
      private set
      {
        if (selProjectItem != value)
        {
          selProjectItem = value;
          if (AddHoursCommand != null) { ((Command)AddHoursCommand).ChangeCanExecute(); }
        }
      }
    }

    /// <summary>
    /// Like the other Entered properties, this notifies only on a real change, which keeps repeated
    /// resets from raising redundant events.
    /// </summary>
    public DateTime EnteredBookDate
    {
      get { return bookDate; }
      set
      {
        if (bookDate != value)
        {
          bookDate = value;
          // Set PropertyName to the Property that changed
          OnPropertyChanged("EnteredBookDate");
        }
      }
    }

    public TimeSpan EnteredStartTime
    {
      get { return startTime; }
      set
      {
        if (startTime != value)
        {
          startTime = value;
          // Set PropertyName to the Property that changed
          OnPropertyChanged("EnteredStartTime");
        }
      }
    }

    public TimeSpan EnteredStopTime
    {
      get { return stopTime; }
      set
      {
        if (stopTime != value)
        {
          stopTime = value;
          // Set PropertyName to the Property that changed
          OnPropertyChanged("EnteredStopTime");
        }
      }
    }

    public string EnteredHours
    {
      get { return hours; }
      set
      {
        if (hours != value)
        {
          hours = value;
          // Set PropertyName to the Property that changed
          OnPropertyChanged("EnteredHours");
        }
      }
    }

    public string EnteredMinutes
    {
      get { return minutes; }
      set
      {
        if (minutes != value)
        {
          minutes = value;
          // Set PropertyName to the Property that changed
          OnPropertyChanged("EnteredMinutes");
        }
      }
    }

    public string EnteredDescription
    {
      get { return description; }
      set
      {
        if (description != value)
        {
          description = value;
          // Set PropertyName to the Property that changed
          OnPropertyChanged("EnteredDescription");
          // Besides notifying bindings, a description change re-evaluates the save condition,
          // since it may be compulsory.
          if (AddHoursCommand != null) { ((Command)AddHoursCommand).ChangeCanExecute(); }
        }
      }
    }

    public bool CanEnterDistance
    {
      get { return canEnterDistance; }
      set
      {
        if (canEnterDistance != value)
        {
          canEnterDistance = value;
          // Set PropertyName to the Property that changed
          OnPropertyChanged("CanEnterDistance");
        }
      }
    }

    public string EnteredDistance
    {
      get { return distance; }
      set
      {
        if (distance != value)
        {
          distance = value;
          // Set PropertyName to the Property that changed
          OnPropertyChanged("EnteredDistance");
        }
      }
    }
    #endregion Public Properties

    #region Private Support Methods
    private void OnPropertyChanged(string propertyName)
    {
      // Is anyone listening to me?
      if (PropertyChanged != null)  // If nobody listens I should not notify anyone
      {
          PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    } 
    #endregion Private Support Methods

    #region Public Methods
    /// <summary>
    /// Clears the form to its defaults: a one hour duration, the current date and time as the book
    /// date, no selection, and add mode because BookedHoursID is null. Description stays compulsory
    /// until the settings say otherwise.
    /// </summary>
    public virtual void Initialize()
    {
      // DateTimePickers
      CanEnterHoursMinutes = false;
      CanEnterHoursInAdvance = false;
      IsDescriptionCompulsory = true;
      ShowProjectsFinder = false;
      EnteredBookDate = DateTime.Now;
      EnteredStartTime = new TimeSpan();
      EnteredStopTime = new TimeSpan();
      EnteredHours = "1";
      EnteredMinutes = "0";
      EnteredDescription = "";
      CanEnterDistance = false;
      EnteredDistance = "";
      SelectedTaskItem = null;
      SelectedProjectItem = null;
      SelectedWorkCodeItem = null;
      ResetRelatedViewModels();
      BookedHoursID = null;
    } 

    /// <summary>
    /// Prepares the next entry after a save: the book date and entry rights stay as they were, and
    /// the new slot starts at the previous stop time. For example, a stop time of 10:00 with the
    /// workday starting at 08:00 and lunch from 12:00 to 12:30 gives 10:00 to 11:00.
    /// </summary>
    protected virtual void FinalizeAddHours()
    {
      Tuple<TimeSpan, TimeSpan> workTimes = GetValidWorkTimes(EnteredStopTime, 1);
      EnteredStartTime = workTimes.Item1;
      EnteredStopTime = workTimes.Item2;
      EnteredHours = "1";
      EnteredMinutes = "0";
      EnteredDescription = "";
      CanEnterDistance = false;
      EnteredDistance = "";
      SelectedTaskItem = null;
      SelectedProjectItem = null;
      SelectedWorkCodeItem = null;
      ResetRelatedViewModels();
      BookedHoursID = null;
    }
    #endregion Public Methods

    #region Private Methods
    private async Task<BaseResult> InitializeAddHours(HoursRegistrationManager manager)
    {
      // Starts from a cleared form, so an earlier edit's BookedHoursID and selections are dropped
      // before loading.
      Initialize();
      BaseResult result = null;
      Dictionary<int, BaseResult> bookHoursResults = await manager.InitAddHours();
      // Only the settings entry is read from the dictionary here, and a failed settings result is
      // handed back as the error to show.
      if (bookHoursResults[(int)ResultID.ID_AppSettings].Failed)
      {
        result = bookHoursResults[(int)ResultID.ID_AppSettings];
      }
      else
      {
        // Retrieve AppSettings
        AppSettings validAppSettingsResult = (bookHoursResults[(int)ResultID.ID_AppSettings] as AppSettings);
        userStartTime = new TimeSpan(validAppSettingsResult.WorkdayStartTime.ToLocalTime().Hour, validAppSettingsResult.WorkdayStartTime.ToLocalTime().Minute, 0);
        userLunchBreakStartTime = new TimeSpan(validAppSettingsResult.LunchBreakStartTime.ToLocalTime().Hour, validAppSettingsResult.LunchBreakStartTime.ToLocalTime().Minute, 0);
        userLunchBreakEndTime = new TimeSpan(validAppSettingsResult.LunchBreakEndTime.ToLocalTime().Hour, validAppSettingsResult.LunchBreakEndTime.ToLocalTime().Minute, 0);

        // Retrieve Calculate valid worklogtimes.
        TimeSpan latestTime = new TimeSpan(validAppSettingsResult.WorkdayStartTime.ToLocalTime().Hour, validAppSettingsResult.WorkdayStartTime.ToLocalTime().Minute, 0);
        if (bookHoursResults.ContainsKey((int)ResultID.ID_BookedHours))
        {
          BookedHours validBookedHoursResult = (bookHoursResults[(int)ResultID.ID_BookedHours] as BookedHours);
          foreach (KeyValuePair<DateTime, List<BookedHoursItem>> day in validBookedHoursResult.BookedHoursPerDay)
          {
            foreach (BookedHoursItem itemBookedHours in day.Value)
            {
              // Bookings without a stop time cannot push the suggested start forward and are
              // skipped.
              if (itemBookedHours.StopTime.HasValue)
              {
                DateTime localTime = itemBookedHours.StopTime.Value.ToLocalTime();
                TimeSpan ts = new TimeSpan(localTime.Hour, localTime.Minute, 0);
                if (latestTime < ts)
                {
                  latestTime = ts;
                }
              }
            }
          }
        }
        // GetValidWorkTimes then moves the slot out of the early morning or the lunch break and
        // sets its length to one hour.
        Tuple<TimeSpan, TimeSpan> workTimes = GetValidWorkTimes(latestTime, 1);
        EnteredStartTime = workTimes.Item1;
        EnteredStopTime = workTimes.Item2;

        // Save rights to date / time entry
        CanEnterHoursMinutes = validAppSettingsResult.CanEnterHours;
        CanEnterHoursInAdvance = validAppSettingsResult.CanBookHoursInAdvance;
        IsDescriptionCompulsory = validAppSettingsResult.IsDescriptionCompulsory;
        ShowProjectsFinder = validAppSettingsResult.ShowProjectsFinder;
        ResetRelatedViewModels();
      }

      return result;
    }

    /// <summary>
    /// Returns null when it is stopped by no validation failure and no manager call happens.
    /// Otherwise it returns either a local validation failure or the manager's result, and the
    /// command reads Failed from that result.
    /// </summary>
    private async Task<BaseResult> AddHours(HoursRegistrationManager manager)
    {
      BaseResult result = null;
      // The checks apply only when entering start and stop times; in duration mode no local
      // validation is done.
      if (!CanEnterHoursMinutes)
      {
        // Equal start and stop times pass; only a stop before the start is rejected.
        if (EnteredStartTime > EnteredStopTime)
        {
          result = new BaseResult
          {
            Failed = true,
            LoginFailed = false,
            Message = "De eindtijd moet na de begintijd liggen."
          };
        }
        else if (!CanEnterHoursInAdvance)
        {
          // The check compares the full date and time, so a book date later today than the current
          // moment is also refused. It is reached only when the times are in order.
          if (EnteredBookDate > DateTime.Now.ToLocalTime())
          {
            result = new BaseResult
            {
              Failed = true,
              LoginFailed = false,
              Message = "De datum mag niet in de toekomst liggen."
            };
          }
        }
      }

      if (result == null)
      {
        // Retrieve task or project guid.
        string taskGuid = null;
        string projectGuid = null;
        string companyGuid = null;
        // A selected task takes precedence and sends its task and project guids; only a project
        // entry sends a company guid.
        if (SelectedTaskItem != null)
        {
          taskGuid = SelectedTaskItem.TaskGuid;
          projectGuid = SelectedTaskItem.ProjectGuid;
        }
        else
        {
          companyGuid = SelectedProjectItem.CompanyGuid;
          projectGuid = SelectedProjectItem.ProjectGuid;
        }

        // With no BookedHoursID the entry is added, otherwise the loaded booking is edited. In
        // both cases duration mode sends the hours and minutes strings, while time mode sends the
        // start and stop TimeSpans.
        if (BookedHoursID == null)
        {
          if (CanEnterHoursMinutes)
          {
            result = await manager.AddHours(taskGuid, projectGuid, SelectedWorkCodeItem.WorkCodeGuid, companyGuid, EnteredBookDate, EnteredDescription, EnteredHours, EnteredMinutes, EnteredDistance);
          }
          else
          {
            result = await manager.AddHours(taskGuid, projectGuid, SelectedWorkCodeItem.WorkCodeGuid, companyGuid, EnteredBookDate, EnteredDescription, EnteredStartTime, EnteredStopTime, EnteredDistance);
          }
        }
        else
        {
          // Edit bookedhours
          if (CanEnterHoursMinutes)
          {
            result = await manager.EditHours(BookedHoursID, taskGuid, projectGuid, SelectedWorkCodeItem.WorkCodeGuid, companyGuid, EnteredBookDate, EnteredDescription, EnteredHours, EnteredMinutes, EnteredDistance);
          }
          else
          {
            result = await manager.EditHours(BookedHoursID, taskGuid, projectGuid, SelectedWorkCodeItem.WorkCodeGuid, companyGuid, EnteredBookDate, EnteredDescription, EnteredStartTime, EnteredStopTime, EnteredDistance);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Unlike InitializeAddHours, the success path does not call Initialize first. It overwrites
    /// the fields the booking supplies and leaves the others as they were.
    /// </summary>
    private async Task<BaseResult> InitializeEditHours(HoursRegistrationManager manager, string bookedHoursID)
    {
      BaseResult result = null;
      Dictionary<int, BaseResult> bookHoursResults = await manager.InitEditHours(bookedHoursID);
      // A failed settings call comes back as fresh settings without the booking details.
      if (bookHoursResults[(int)ResultID.ID_AppSettings].Failed || !bookHoursResults.ContainsKey((int)ResultID.ID_BookedHoursDetails))
      {
        // The returned result goes back to the caller as the message source, and the form is
        // cleared so no stale booking stays in edit mode.
        result = bookHoursResults[(int)ResultID.ID_AppSettings];
        Initialize();
      }
      else
      {
        // Retrieve AppSettings and BookedHoursDetails
        AppSettings validAppSettingsResult = (bookHoursResults[(int)ResultID.ID_AppSettings] as AppSettings);
        BookedHoursDetails validBookedHoursDetailsResult = (bookHoursResults[(int)ResultID.ID_BookedHoursDetails] as BookedHoursDetails);

        // Initialize view fields. A missing book date falls back to today, as a missing start does.
        EnteredBookDate = validBookedHoursDetailsResult.BookDate.HasValue ? validBookedHoursDetailsResult.BookDate.Value.ToLocalTime() : DateTime.Now;
        // Only the fields for the active entry mode are filled: the duration in duration mode, and
        // local start and stop times without seconds in time mode. A missing stop time gives a
        // zero-length span.
        if (validAppSettingsResult.CanEnterHours)
        {
          EnteredHours = validBookedHoursDetailsResult.DurationHours.ToString();
          EnteredMinutes = validBookedHoursDetailsResult.DurationMinutes.ToString();
        }
        else
        {
          DateTime beginTime = validBookedHoursDetailsResult.StartTime.HasValue ? validBookedHoursDetailsResult.StartTime.Value.ToLocalTime() : DateTime.Now.ToLocalTime();
          DateTime endTime = validBookedHoursDetailsResult.StopTime.HasValue ? validBookedHoursDetailsResult.StopTime.Value.ToLocalTime() : beginTime;
          EnteredStartTime = new TimeSpan(beginTime.Hour, beginTime.Minute, 0);
          EnteredStopTime = new TimeSpan(endTime.Hour, endTime.Minute, 0);
        }
        EnteredDescription = validBookedHoursDetailsResult.Description;
        EnteredDistance = validBookedHoursDetailsResult.DistanceKilometers.HasValue ? validBookedHoursDetailsResult.DistanceKilometers.Value.ToString() : "";

        // Edit from tasks or from projects?
        if (validBookedHoursDetailsResult.Task != null && !string.IsNullOrEmpty(validBookedHoursDetailsResult.Task.TaskGuid))
        {
          SelectedProjectItem = null;
          // The selected item is a new object built from the booking details, not an entry from
          // the child lists. For that reason every list is reset below.
          SelectedTaskItem = new TasksViewModelItem()
          {
            TaskGuid = validBookedHoursDetailsResult.Task.TaskGuid,
            ProjectGuid = validBookedHoursDetailsResult.Task.ProjectGuid,
            CompanyName = validBookedHoursDetailsResult.Task.CompanyName,
            Description = validBookedHoursDetailsResult.Task.Caption,
            PlannedBookedTimes = "-",
            WorkCodes = new ObservableCollection<WorkCodeItem>(validBookedHoursDetailsResult.Task.WorkCodes)
          };
          // The stored work code is looked up by guid in the task's own work codes; a guid missing
          // from that list leaves no work code, which disables saving.
          SelectedWorkCodeItem = !string.IsNullOrEmpty(validBookedHoursDetailsResult.WorkCodeGuid) ? SelectedTaskItem.WorkCodes.FirstOrDefault(wci => wci.WorkCodeGuid == validBookedHoursDetailsResult.WorkCodeGuid) : null;
        }
        else if (validBookedHoursDetailsResult.Project != null)
        {
          SelectedTaskItem = null;
          SelectedProjectItem = new ProjectsViewModelItem()
          {
            ProjectGuid = validBookedHoursDetailsResult.Project.ProjectGuid,
            CompanyGuid = validBookedHoursDetailsResult.Project.CompanyGuid,
            ProjectName = validBookedHoursDetailsResult.Project.ProjectName,
            ProjectId = validBookedHoursDetailsResult.Project.ProjectId,
            WorkCodes = new ObservableCollection<WorkCodeItem>(validBookedHoursDetailsResult.Project.WorkCodes)
          };
          SelectedWorkCodeItem = !string.IsNullOrEmpty(validBookedHoursDetailsResult.WorkCodeGuid) ? SelectedProjectItem.WorkCodes.FirstOrDefault(wci => wci.WorkCodeGuid == validBookedHoursDetailsResult.WorkCodeGuid) : null;
        }
        // Distance entry follows the restored work code. It is set after EnteredDistance, so a
        // loaded distance stays in the field even when the flag ends up false.
        CanEnterDistance = SelectedWorkCodeItem != null && SelectedWorkCodeItem.CanBookTravelDistance;


        // Set rights to date / time entry card
        CanEnterHoursMinutes = validAppSettingsResult.CanEnterHours;
        CanEnterHoursInAdvance = validAppSettingsResult.CanBookHoursInAdvance;
        IsDescriptionCompulsory = validAppSettingsResult.IsDescriptionCompulsory;
        ShowProjectsFinder = validAppSettingsResult.ShowProjectsFinder;
        // Setting BookedHoursID here switches AddHours to the edit call for this booking.
        BookedHoursID = bookedHoursID;

        ResetRelatedViewModels();
      }

      return result;
    }

    /// <summary>
    /// Returns a start and stop pair of hoursInterval length. A start before the workday moves to
    /// the workday start, and a start inside lunch moves to lunch end. A morning slot that would
    /// run into lunch is cut at lunch start. With 08:30 start and lunch 12:00 to 12:30: 07:00 gives
    /// 08:30 to 09:30, 11:30 gives 11:30 to 12:00, and 12:15 gives 12:30 to 13:30.
    /// </summary>
    private Tuple<TimeSpan, TimeSpan> GetValidWorkTimes(TimeSpan latestTime, int hoursInterval)
    {
      // Check latest time against earliest time
      TimeSpan startTime = latestTime;
      if (latestTime < userStartTime)
      {
        startTime = userStartTime;
      }
      else if (userLunchBreakStartTime <= latestTime && latestTime < userLunchBreakEndTime)
      {
        startTime = userLunchBreakEndTime;
      }

      // Get stoptime from starttime
      TimeSpan stopTime = startTime + new TimeSpan(hoursInterval, 0, 0);

      // Check stop time against latest time and date
      if ((userStartTime <= startTime && startTime < userLunchBreakStartTime) && stopTime > userLunchBreakStartTime)
      {
        stopTime = userLunchBreakStartTime;
      }

      return new Tuple<TimeSpan, TimeSpan>(startTime, stopTime);
    }

    /// <summary>
    /// Clears the selection of every child list except the one passed in, compared by reference.
    /// The list the user just picked from keeps its highlighted item, while all others are reset;
    /// with no arguments every list is reset.
    /// </summary>
    private void ResetRelatedViewModels(TasksViewModel tasksViewModel = null, ProjectsViewModel projectsViewModel = null)
    {
      // Reset each tasksViewModel.
      if (ownTasksViewModels != null)
      {
        foreach (KeyValuePair<string, TasksViewModel> item in ownTasksViewModels)
        {
          if ((tasksViewModel == null) || (tasksViewModel != item.Value))
          {
            item.Value.Reset();
          }
        }
      }

      // Reset each projectViewModels too.
      if (ownProjectsViewModels != null)
      {
        foreach (KeyValuePair<string, ProjectsViewModel> item in ownProjectsViewModels)
        {
          if ((projectsViewModel == null) || (projectsViewModel != item.Value))
          {
            item.Value.Reset();
          }
        }
      }
    }
    #endregion Private Methods

    #region Event Handlers
    /// <summary>
    /// Runs when a task list reports a selection. It assumes the sender is a TasksViewModel with a
    /// selected item and takes that task's default work code.
    /// </summary>
    public virtual void FinalizeTaskSelected(object sender, EventArgs ea)
    {
      TasksViewModel tasksViewModel = sender as TasksViewModel;
      SelectedTaskItem = tasksViewModel.SelectedItem;
      SelectedWorkCodeItem = SelectedTaskItem.GetDefaultWorkCode();
      // Clearing the project keeps task and project mutually exclusive, which AddHours relies on
      // when choosing which guids to send. Each of these setters re-evaluates the save condition.
      SelectedProjectItem = null;
      CanEnterDistance = SelectedWorkCodeItem != null && SelectedWorkCodeItem.CanBookTravelDistance;
      // A new selection always clears the distance, and distance entry is enabled only if the
      // default work code allows travel distance.
      EnteredDistance = "";
      // Only this task list keeps its selection, and all project lists are reset.
      ResetRelatedViewModels(tasksViewModel);
      if (NotifyViewTaskSelected != null)
      {
        NotifyViewTaskSelected(this, null);
      }
    }

    /// <summary>
    /// The project counterpart of FinalizeTaskSelected: it takes the project's default work code,
    /// clears the task, and resets all task lists and every other project list.
    /// </summary>
    public virtual void FinalizeProjectSelected(object sender, EventArgs ea)
    {
      ProjectsViewModel projectsViewModel = sender as ProjectsViewModel;
      SelectedProjectItem = projectsViewModel.SelectedItem;
      SelectedWorkCodeItem = SelectedProjectItem.GetDefaultWorkCode();
      SelectedTaskItem = null;
      CanEnterDistance = SelectedWorkCodeItem != null && SelectedWorkCodeItem.CanBookTravelDistance;
      EnteredDistance = "";
      ResetRelatedViewModels(null, projectsViewModel);
      if (NotifyViewProjectSelected != null)
      {
        NotifyViewProjectSelected(this, null);
      }
    }

    /// <summary>
    /// The sender is the chosen WorkCodeItem itself; any other sender type yields null, which
    /// blocks saving and disables distance entry.
    /// </summary>
    public virtual void FinalizeWorkCodeSelected(object sender, EventArgs ea)
    {
      SelectedWorkCodeItem = sender as WorkCodeItem;
      CanEnterDistance = SelectedWorkCodeItem != null && SelectedWorkCodeItem.CanBookTravelDistance;
      EnteredDistance = "";
      if (NotifyViewWorkCodeSelected != null)
      {
        NotifyViewWorkCodeSelected(this, null);
      }
    }
    #endregion Event Handlers
  }
}
