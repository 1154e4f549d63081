/*
 * Turns the booked hours for a date range, fetched through HoursRegistrationManager, into day
 * groups for a list, and handles editing and deleting single bookings. BookedHoursCommand first
 * asks the manager whether edit and delete are available. It then fetches bookings and settings,
 * replaces BookedHoursPerDay, and raises NotifyView4Search with null args on success or
 * DisplayMessageEventArgs on failure. Deleting takes two steps: DeleteBookedHoursInitCommand
 * raises NotifyView4DeleteStart carrying the booking ID, and DeleteBookedHoursFinishCommand takes
 * a DeleteBookedHoursEventArgs, deletes, re-runs the search and raises NotifyView4DeleteFinish
 * with a message. Subclasses can replace group creation and day-header highlighting.
 */
using Jalvilia.Urenadministratie.Manager;
using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ViewModels.Data;
using Jalvilia.Urenadministratie.ViewModels.Response;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Jalvilia.Urenadministratie.ViewModels
{
    public class BookedHoursViewModel : INotifyPropertyChanged
    {
        private DateTime fromDate;
        private DateTime untilDate;
        private ObservableCollection<BookedHoursViewModelGroup> bookedHoursPerDay;
        private bool isBusyCallingService;

        /// <summary>
        /// Filled by CheckEditDeleteHoursAvailable and copied into each item when it is built, so
        /// items only reflect the values from the most recent check.
        /// </summary>
        private bool isEditHoursAvailable;
        private bool isDeleteHoursAvailable;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// NotifyView4Search gets null args after a successful search. The two delete events carry
        /// DeleteBookedHoursEventArgs.
        /// </summary>
        public event EventHandler NotifyView4Search;
        public event EventHandler NotifyView4DeleteStart;
        public event EventHandler NotifyView4DeleteFinish;

        public ICommand BookedHoursCommand { get; protected set; }
        public ICommand EditBookedHoursCommand { get; protected set; }
        public ICommand DeleteBookedHoursInitCommand { get; protected set; }
        public ICommand DeleteBookedHoursFinishCommand { get; protected set; }

        /// <summary>
        /// Initialize runs before the commands are built, so the default date range and an empty
        /// list exist before any command can run. The manager is captured by the command lambdas
        /// rather than stored in a field.
        /// </summary>
        public BookedHoursViewModel(HoursRegistrationManager manager)
        {
            Initialize();

            BookedHoursCommand = new Command(async nothing =>
            {
                BusyCallingService = true;
                // This must come before the search, because Search4BookedHours copies the
                // edit/delete flags into every item it creates. In the other order, items would
                // get the previous run's flags, or false on the first run.
                await CheckEditDeleteHoursAvailable(manager);
                BaseResult result = await Search4BookedHours(manager);
                BusyCallingService = false;                
                if (NotifyView4Search != null)
                {
                    EventArgs eventArgs = null;
                    // Search4BookedHours returns null on success, so a null result leaves
                    // eventArgs null.
                    if (result != null && result.Failed)
                    {
                        eventArgs = new DisplayMessageEventArgs { Success = false, LoginFailed = result.LoginFailed, DisplayMessage = result.Message };
                    }
                    NotifyView4Search(this, eventArgs);
                }
            });

            // The parameter is whatever the item binds as command parameter. Its ToString() value
            // is handed to the app's OnEditHoursCommandClicked, reached by casting
            // Application.Current to HoursRegistrationApp.
            EditBookedHoursCommand = new Command(bookedHoursID =>
            {
                HoursRegistrationApp app = Application.Current as HoursRegistrationApp;
                app.OnEditHoursCommandClicked(bookedHoursID.ToString());
            });

            DeleteBookedHoursInitCommand = new Command(bookedHoursID =>
            {
                // Nothing is raised if no view listens or the item passed no ID.
                if (NotifyView4DeleteStart != null && bookedHoursID != null)
                {
                    DeleteBookedHoursEventArgs eventArgs = new DeleteBookedHoursEventArgs { BookedHoursID = bookedHoursID.ToString() };
                    NotifyView4DeleteStart(this, eventArgs);
                }
            });
            DeleteBookedHoursFinishCommand = new Command(async eventArgs =>
            {
                // Without a NotifyView4DeleteFinish listener, the delete is not attempted at all.
                if (NotifyView4DeleteFinish != null)
                {
                    DeleteBookedHoursEventArgs ownEventArgs = eventArgs as DeleteBookedHoursEventArgs;
                    // A parameter of any other type is ignored silently.
                    if (ownEventArgs != null)
                    {
                        if (!string.IsNullOrEmpty(ownEventArgs.BookedHoursID))
                        {
                            BusyCallingService = true;

                            BaseResult result = await manager.DeleteHours(ownEventArgs.BookedHoursID);
                            BusyCallingService = false;
                            // A non-null result triggers a refresh and supplies its Message
                            // whether or not the delete failed. Execute starts the async search
                            // lambda and returns at its first await, so NotifyView4DeleteFinish is
                            // usually raised before the refreshed list arrives.
                            if (result != null)
                            {
                                // Urenregistraties opnieuw ophalen.
                                BookedHoursCommand.Execute(null);

                                // Nu het bericht dat moet worden getoond.
                                ownEventArgs.DeleteMessage = result.Message;
                            }
                            else
                            {
                                // Fixed message used when the manager returns no result.
                                ownEventArgs.DeleteMessage = "Geen resultaat ontvangen of urenboeking is verwijderd.";
                            }
                        }
                        else
                        {
                            // An empty ID skips the service call but still reports to the view
                            // below.
                            ownEventArgs.DeleteMessage = "Niets verwijderd, omdat ID van urenboeking leeg is.";
                        }
                        
                        // Urenboeking verwijderd, view laten weten of dat het verwijderen al dan niet gelukt is.
                        NotifyView4DeleteFinish(this, ownEventArgs);
                    }
                }
            });
        }

        /// <summary>
        /// Read by Search4BookedHours as the start of the range. Like the other setters, it raises
        /// PropertyChanged only when the value actually changes.
        /// </summary>
        public DateTime EnteredFromDate
        {
            get
            {
                return fromDate;
            }
            set
            {
                if (fromDate != value)
                {
                    fromDate = value;
                    OnPropertyChanged("EnteredFromDate");
                }
            }
        }

        public DateTime EnteredUntilDate
        {
            get
            {
                return untilDate;
            }
            set
            {
                if (untilDate != value)
                {
                    untilDate = value;
                    OnPropertyChanged("EnteredUntilDate");
                }
            }
        }

        /// <summary>
        /// Search4BookedHours replaces this collection as a whole instead of changing it in place,
        /// so bindings see one PropertyChanged per search.
        /// </summary>
        public ObservableCollection<BookedHoursViewModelGroup> BookedHoursPerDay
        {
            get
            {
                return bookedHoursPerDay;
            }
            set
            {
                if (bookedHoursPerDay != value)
                {
                    bookedHoursPerDay = value;
                    OnPropertyChanged("BookedHoursPerDay");
                }
            }
        }

        /// <summary>
        /// Set true around each service call so the view can show progress.
        /// </summary>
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

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Public so the view can reset the page. The range covers the last seven days up to the
        /// current time of day. For example, at 14:30 on a Wednesday, From is the previous
        /// Wednesday at 14:30.
        /// </summary>
        public void Initialize()
        {
            EnteredFromDate = DateTime.Now - new TimeSpan(7, 0, 0, 0);
            EnteredUntilDate = DateTime.Now;
            BookedHoursPerDay = new ObservableCollection<BookedHoursViewModelGroup>();
            BusyCallingService = false;
        }

        /// <summary>
        /// The two checks run one after another. The results are kept in fields for the
        /// item-building loop.
        /// </summary>
        private async Task CheckEditDeleteHoursAvailable(HoursRegistrationManager manager)
        {
            isEditHoursAvailable = await manager.IsEditHoursAvailable();
            isDeleteHoursAvailable = await manager.IsDeleteHoursAvailable();
        }

        /// <summary>
        /// Returns the failed BaseResult from the bookings entry, or null when the list was
        /// rebuilt. On failure, BookedHoursPerDay is left as it was.
        /// </summary>
        private async Task<BaseResult> Search4BookedHours(HoursRegistrationManager manager)
        {
            BaseResult result = null;

            Dictionary<int, BaseResult> response = await manager.GetBookedHours(EnteredFromDate, EnteredUntilDate);
            // The booked hours entry is read as BookedHours; the settings entry, when present, is
            // read as AppSettings.
            if (response[HoursRegistrationManager.BookedHoursResultId].Failed)
            {
                result = response[HoursRegistrationManager.BookedHoursResultId];
            }
            else
            {
                BookedHours bookedHours = response[HoursRegistrationManager.BookedHoursResultId] as BookedHours;

                // Without settings, the format has a single placeholder, so the expected value
                // passed later (0) is ignored. With WorkhoursPerDay, a second placeholder shows
                // the expected hours.
                Dictionary<DayOfWeek, double> expectedWorkhours = null;
                string dailyTotalMsg = "Dagtotaal: {0:0.00} uur";
                if (response.ContainsKey(HoursRegistrationManager.AppSettingsResultId))
                {
                    AppSettings settings = response[HoursRegistrationManager.AppSettingsResultId] as AppSettings;
                    if (settings.WorkhoursPerDay != null)
                    {
                        expectedWorkhours = settings.WorkhoursPerDay;
                        dailyTotalMsg = "Dagtotaal: {0:0.00} uur (verwacht {1:0.00} uur)";
                    }
                }



                ObservableCollection<BookedHoursViewModelGroup> ocBhvmGroups = new ObservableCollection<BookedHoursViewModelGroup>();

                foreach (KeyValuePair<DateTime, List<BookedHoursItem>> day in bookedHours.BookedHoursPerDay)
                {
                    // Dictionary keys are converted to local time before use. The local date
                    // drives both the header text and the weekday lookup for expected hours.
                    DateTime bookedDate = day.Key.ToLocalTime();
                    List<BookedHoursItem> dailyBookedHoursItems = day.Value;

                    BookedHoursViewModelGroup viewModelGroup = CreateViewModelGroup();

                    // Hours and minutes are summed separately and combined only after the loop.
                    int dailyTotalHours = 0;
                    int dailyTotalMinutes = 0;

                    foreach (BookedHoursItem bookedHoursItem in dailyBookedHoursItems)
                    {
                        // A missing start or stop gives an empty string, and the time range is
                        // shown only when both exist.
                        string startTime = bookedHoursItem.StartTime == null ? "" : bookedHoursItem.StartTime.Value.ToLocalTime().ToString("HH:mm");
                        string stopTime = bookedHoursItem.StopTime == null ? "" : bookedHoursItem.StopTime.Value.ToLocalTime().ToString("HH:mm");

                        string times = "";
                        if (!string.IsNullOrEmpty(startTime) && !string.IsNullOrEmpty(stopTime))
                        {
                            times = string.Format("(Tijd: {0} uur - {1} uur)", startTime, stopTime);
                        }
                        // Pads to two digits, so 7 becomes "07" and 12 stays "12". For 1 h 5 min
                        // from 09:00 to 10:05, TimeDuration reads "Duur: 01:05 (Tijd: 09:00 uur -
                        // 10:05 uur)".
                        string durationHours = bookedHoursItem.DurationHours >= 10 ? bookedHoursItem.DurationHours.ToString() :
                            "0" + bookedHoursItem.DurationHours.ToString();
                        string durationMinutes = bookedHoursItem.DurationMinutes >= 10 ? bookedHoursItem.DurationMinutes.ToString() :
                            "0" + bookedHoursItem.DurationMinutes.ToString();
                        // Distance stays null when the booking has no kilometres.
                        string dist = bookedHoursItem.DistanceKilometers == null ? null : string.Format("{0} km afgelegd", bookedHoursItem.DistanceKilometers.Value);

                        // Each item gets this view model's shared edit and delete-init commands,
                        // so item buttons route back here.
                        viewModelGroup.Add(new BookedHoursViewModelItem
                        {
                            EditBookedItemCommand = EditBookedHoursCommand,
                            DeleteBookedItemCommand = DeleteBookedHoursInitCommand,
                            IsEditHoursAvailable = isEditHoursAvailable,
                            IsDeleteHoursAvailable = isDeleteHoursAvailable,
                            ID = bookedHoursItem.ID,
                            ProjectTitle = bookedHoursItem.ProjectTitle,
                            Description = bookedHoursItem.Description,
                            TimeDuration = string.Format("Duur: {0}:{1} {2}", durationHours, durationMinutes, times),
                            Distance = dist
                        });

                        dailyTotalHours += bookedHoursItem.DurationHours;
                        dailyTotalMinutes += bookedHoursItem.DurationMinutes;
                    }

                    // Formats with Dutch culture, weekday name first, and then upper-cases only
                    // the first character of that name.
                    string bookingDate = bookedDate.ToString("dddd dd-MM-yyyy", new System.Globalization.CultureInfo("nl-NL"));
                    viewModelGroup.Date = char.ToUpper(bookingDate[0]) + bookingDate.Substring(1);

                    // Minutes are turned into fractional hours. For example, 7 h plus 90 min gives
                    // 7 + 1.5 = 8.5.
                    double total = Math.Round(dailyTotalHours + dailyTotalMinutes / 60.0, 2);
                    // When settings are present, WorkhoursPerDay must hold an entry for every
                    // weekday that appears, because the indexer is used directly. Otherwise
                    // expected is 0.
                    double expected = Math.Round(expectedWorkhours != null ? expectedWorkhours[bookedDate.DayOfWeek] : 0, 2);
                    viewModelGroup.DailyTotalHours = string.Format(dailyTotalMsg, total, expected);

                    // Called after the total text is set. The base implementation does nothing.
                    SetHeaderHighlight(viewModelGroup, total, expected);

                    ocBhvmGroups.Add(viewModelGroup);
                }
                
                BookedHoursPerDay = ocBhvmGroups;
            }

            return result;
        }

        /// <summary>
        /// Override point so subclasses can supply their own group type.
        /// </summary>
        protected virtual BookedHoursViewModelGroup CreateViewModelGroup()
        {
            return new BookedHoursViewModelGroup();
        }

        /// <summary>
        /// Receives the rounded daily and expected totals; subclasses decide how to highlight the
        /// header.
        /// </summary>
        protected virtual void SetHeaderHighlight(BookedHoursViewModelGroup bhvmGroup, double dailyTotalHours, double expectedTotalHours) { }
    }
}
