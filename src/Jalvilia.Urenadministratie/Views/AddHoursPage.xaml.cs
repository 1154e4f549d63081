/*
 * Drives the page for adding or editing booked hours, as a thin view over
 * AddHoursSelectionViewModel. The constructor subscribes to the view model's notification events.
 * The application then calls InitializeAddHours or InitializeEditHours, and the view model reports
 * back through FinalizeInitPage. Choosing a task, project or work code pushes a selection page
 * from the shared dictionary or a new WorkCodeSelectionPage. The view model then raises a selected
 * event, and the matching handler pops that page and refreshes the labels through
 * HighlightSelection. Saving ends in FinalizeAddHours, which resets the form on success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ViewModels;
using Jalvilia.Urenadministratie.ViewModels.DataView;
using Jalvilia.Urenadministratie.ViewModels.Response;
using Jalvilia.Urenadministratie.Views;

namespace Jalvilia.Urenadministratie.Views
{
	public partial class AddHoursPage : ContentPage
	{
        /// <summary>
        /// Selection pages provided by the application
        /// </summary>
        private Dictionary<string, ContentPage> ownSelectionPages = null;

        #region Properties
        /// <summary>
        /// Returns null when the BindingContext is not an AddHoursSelectionViewModel, so it is only
        /// usable after the constructor has assigned the view model.
        /// </summary>
        private AddHoursSelectionViewModel Context
        {
            get { return BindingContext as AddHoursSelectionViewModel; }
        }
        #endregion

        public AddHoursPage(AddHoursSelectionViewModel viewModel, Dictionary<string, ContentPage> selectionPages, IList<ToolbarItem> menuItems)
		{
            // Toolbar items are added before InitializeComponent, so any items the XAML itself
            // declares come after the supplied menu items.
            foreach (var mi in menuItems)
            {
                ToolbarItems.Add(mi);
            }

			InitializeComponent ();              
            this.ownSelectionPages = selectionPages;

            // All handlers are attached before the BindingContext is set and are never detached,
            // so the view model holds a reference to this page for as long as it lives.
            viewModel.NotifyInitializeView += this.FinalizeInitPage;
            viewModel.NotifyFinalizeView += this.FinalizeAddHours;

            viewModel.NotifyViewTaskSelected += this.HandleTaskSelected;
            viewModel.NotifyViewProjectSelected += this.HandleProjectSelected;
            viewModel.NotifyViewWorkCodeSelected += this.HandleWorkCodeSelected;
            viewModel.NotifyCanAddHours += this.CanClickAddHours;

            this.BindingContext = viewModel;
		}

        #region Request from Application
        public void InitializeAddHours() 
        {
            this.Context.InitializeAddHoursCommand.Execute(null);
        }
        
        public void InitializeEditHours(string bookedHoursID)
        {
            this.Context.InitializeEditHoursCommand.Execute(bookedHoursID);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Shows the chosen task or project in the two caption labels and sets the state of the
        /// work-code button. The work-code label's visibility comes from whether a name was passed,
        /// not from a flag. Passing "Geen items gevonden" therefore shows the label even while the
        /// button is disabled.
        /// </summary>
        private void HighlightSelection(string caption, string details, string workCodeName, 
            bool captionVisible, bool detailsVisible, bool workCodeEnabled)
        {   
            this.TaskProjectCaptionLabel.Text = caption;
            this.TaskProjectDetailsLabel.Text = details;
            this.WorkCodeLabel.Text = workCodeName;

            this.TaskProjectCaptionLabel.IsVisible = captionVisible;
            this.TaskProjectDetailsLabel.IsVisible = detailsVisible;
            this.WorkCodeLabel.IsVisible = !String.IsNullOrEmpty(workCodeName);
            this.WorkCodeButton.IsEnabled = workCodeEnabled;

            HoursRegistrationApp app = Application.Current as HoursRegistrationApp;
            this.WorkCodeButton.Style = workCodeEnabled ? (Style) app.Resources["enableButtonStyle"] : 
                                                          (Style) app.Resources["disableButtonStyle"];
        }
        #endregion

        #region Handlers from View Model
        /// <summary>
        /// A non-null event argument means initialisation failed, and its message is shown. A null
        /// argument means success, and the page is built from the view model passed as sender.
        /// </summary>
        public async void FinalizeInitPage(object sender, EventArgs ea)
        {
            if (ea != null)
            {
                DisplayMessageEventArgs ownEventArgs = ea as DisplayMessageEventArgs;
                string message = ownEventArgs.DisplayMessage;

                await DisplayAlert("Uren toevoegen niet gestart", message, "OK");

                // A failed login returns the user to the login flow through the application.
                if (ownEventArgs.LoginFailed)
                {
                    ((Application.Current as HoursRegistrationApp)).OnLogoutCommandClicked();
                }
            }
            else
            {
                AddHoursSelectionViewModel vm = sender as AddHoursSelectionViewModel;

                // The view model decides between two ways of entering time: the start/end grid, or
                // the hours/minutes grid.
                this.StartEndTimesGrid.IsVisible = !vm.CanEnterHoursMinutes;
                this.HoursMinutesGrid.IsVisible = vm.CanEnterHoursMinutes;

                bool workCodeEditable = (vm.SelectedWorkCodeItem != null);
                string workCodeName = workCodeEditable? vm.SelectedWorkCodeItem.WorkCodeName : "Geen items gevonden";

                // A selected task takes precedence over a selected project. Either one means an
                // existing booking is being edited, so the button and title switch to "Wijzigen";
                // with neither, the form is a new entry.
                if (vm.SelectedTaskItem != null)
                {
                    this.HighlightSelection(vm.SelectedTaskItem.CompanyName, vm.SelectedTaskItem.Description, workCodeName, 
                                            !String.IsNullOrEmpty(vm.SelectedTaskItem.CompanyName),
                                            !String.IsNullOrEmpty(vm.SelectedTaskItem.Description), workCodeEditable);

                    this.AddHoursButton.Text = "Wijzigen";
                    this.Title = "Uren wijzigen";
                }
                else if (vm.SelectedProjectItem != null)
                {
                    this.HighlightSelection(vm.SelectedProjectItem.ProjectName, vm.SelectedProjectItem.ProjectId, workCodeName,
                                            !String.IsNullOrEmpty(vm.SelectedProjectItem.ProjectName),
                                            !String.IsNullOrEmpty(vm.SelectedProjectItem.ProjectId), workCodeEditable);

                    this.AddHoursButton.Text = "Wijzigen";
                    this.Title = "Uren wijzigen";
                }
                else 
                {
                    this.HighlightSelection("", "", "", false, false, false);
                    this.AddHoursButton.Text = "Toevoegen";
                    this.Title = "Uren toevoegen";
                }

                // An empty value defaults the form to 1 hour and 0 minutes. Int32.Parse throws a
                // FormatException when the text is not an integer.
                this.HoursStepper.Value = (String.IsNullOrEmpty(vm.EnteredHours))? 1 : Int32.Parse(vm.EnteredHours);
                this.MinutesStepper.Value = (String.IsNullOrEmpty(vm.EnteredMinutes)) ? 0 : Int32.Parse(vm.EnteredMinutes);
            }
        }

        public async void FinalizeAddHours(object sender, EventArgs ea)
        {
            DisplayMessageEventArgs ownEventArgs = ea as DisplayMessageEventArgs;

            // The event argument is cast without a null check, so this handler expects a
            // DisplayMessageEventArgs on every call.
            bool success = ownEventArgs.Success;
            string message = ownEventArgs.DisplayMessage;

            if (success)
            {
                await DisplayAlert("Succes", message, "OK");

                // After a successful save, the selection labels and steppers go back to the
                // defaults of a new entry before the application moves to its hours overview.
                this.HighlightSelection("", "", "", false, false, false);
                this.HoursStepper.Value = 1;
                this.MinutesStepper.Value = 0;

                (Application.Current as HoursRegistrationApp).OnGetHoursCommandClicked();
            }
            else
            {
                await DisplayAlert("Uren toevoegen mislukt", message, "OK");

                if (ownEventArgs.LoginFailed)
                {
                    ((Application.Current as HoursRegistrationApp)).OnLogoutCommandClicked();
                }
            }
        }
        #endregion

        #region Select type
        /// <summary>
        /// Fetches the project page registered under the item's SelectionType and initialises its
        /// view model before pushing it. For a "Direct op klant" item the type is passed unchanged;
        /// otherwise it is passed in lower case. For example, an item of type "Project" is looked
        /// up as "Project" but initialised with "project".
        /// </summary>
        private void PushProjectPage(SelectionTypeViewModelItem stvmi, bool isDiversProject, bool showProjectsFinder = false)
        {
            string selectionType = isDiversProject ? stvmi.SelectionType : stvmi.SelectionType.ToLower();
            ContentPage projectPage = this.ownSelectionPages[stvmi.SelectionType];

            ProjectsViewModel pvm = projectPage.BindingContext as ProjectsViewModel;
            pvm.Initialize(selectionType, isDiversProject, showProjectsFinder);

            Navigation.PushAsync(projectPage);
        }
                
        /// <summary>
        /// Clearing the selection raises this event again with a null item, which the outer check
        /// ignores. It also lets the same row be tapped again, because ListView does not report
        /// reselecting an already selected item.
        /// </summary>
        private void OnTypeSelection(object sender, SelectedItemChangedEventArgs sicea)
        {
            if (sicea.SelectedItem != null)
            {
                SelectionTypeViewModelItem item = sicea.SelectedItem as SelectionTypeViewModelItem;

                if (item.SelectionType == "Taak")
                {
                    ContentPage newPage = this.ownSelectionPages["Taak"];
                    TasksViewModel tvm = newPage.BindingContext as TasksViewModel;
                    // The task page is initialised with the book date currently entered, so its
                    // tasks match that day.
                    tvm.Initialize(Context.EnteredBookDate);

                    Navigation.PushAsync(newPage);
                }
                else if (item.SelectionType == "Direct op klant")
                {
                    this.PushProjectPage(item, true);
                }
                else if (item.SelectionType != "Projecttype")
                {
                    this.PushProjectPage(item, false, Context.ShowProjectsFinder);
                }

                // Clear selected item
                (sender as ListView).SelectedItem = null;
            }
        }
        #endregion

        #region Select work code
        /// <summary>
        /// Work codes come from the selected task, or else from the selected project. With neither
        /// selected, nothing is pushed.
        /// </summary>
        private void OnWorkCodeSelection(object sender, EventArgs ea)
        {
            ObservableCollection<WorkCodeItem> workCodes = null;

            if (this.Context.SelectedTaskItem != null)
            {
                workCodes = this.Context.SelectedTaskItem.WorkCodes;
            }
            else if (this.Context.SelectedProjectItem != null)
            {
                workCodes = this.Context.SelectedProjectItem.WorkCodes;
             }

            if (workCodes != null)
            {
                // A new view model and page are created on each tap. The chosen code reaches
                // AddHoursSelectionViewModel through its FinalizeWorkCodeSelected handler.
                WorkCodeViewModel wcvm = new WorkCodeViewModel(workCodes);
                wcvm.NotifyAddHoursViewModel += this.Context.FinalizeWorkCodeSelected;

                WorkCodeSelectionPage wcsp = new WorkCodeSelectionPage(wcvm);
                Navigation.PushAsync(wcsp);
            }
        }
        #endregion

        #region Handlers for selection of project, activity (from project) and workcode
        private async void HandleTaskSelected(object sender, EventArgs ea)
        {
            // The selection page is popped first, so the labels are updated on this page once it
            // is back on top.
            await Navigation.PopAsync();

            AddHoursSelectionViewModel ahvm = sender as AddHoursSelectionViewModel;

            bool workCodeEditable = (ahvm.SelectedWorkCodeItem != null);
            string workCodeName = workCodeEditable ? ahvm.SelectedWorkCodeItem.WorkCodeName : "Geen items gevonden";

            this.HighlightSelection(ahvm.SelectedTaskItem.CompanyName, ahvm.SelectedTaskItem.Description, workCodeName,
                                    !String.IsNullOrEmpty(ahvm.SelectedTaskItem.CompanyName),
                                    !String.IsNullOrEmpty(ahvm.SelectedTaskItem.Description), workCodeEditable);
        }

        private async void HandleProjectSelected(object sender, EventArgs ea)
        {
            await Navigation.PopAsync();

            AddHoursSelectionViewModel ahvm = sender as AddHoursSelectionViewModel;

            bool workCodeEditable = (ahvm.SelectedWorkCodeItem != null);
            string workCodeName = workCodeEditable ? ahvm.SelectedWorkCodeItem.WorkCodeName : "Geen items gevonden";

            this.HighlightSelection(ahvm.SelectedProjectItem.ProjectName, ahvm.SelectedProjectItem.ProjectId, workCodeName,
                                    !String.IsNullOrEmpty(ahvm.SelectedProjectItem.ProjectName),
                                    !String.IsNullOrEmpty(ahvm.SelectedProjectItem.ProjectId), workCodeEditable);
        }

        private void HandleWorkCodeSelected(object sender, EventArgs ea)
        {
            // Unlike the task and project handlers, the pop is not awaited, so the label update
            // runs while navigation is still in progress.
            Navigation.PopAsync();

            AddHoursSelectionViewModel ahvm = sender as AddHoursSelectionViewModel;

            this.WorkCodeLabel.Text = ahvm.SelectedWorkCodeItem != null ? ahvm.SelectedWorkCodeItem.WorkCodeName : "";
        }
        #endregion

        #region Handle Hours and Minutes 
        private void OnHoursChanged(object sender, ValueChangedEventArgs vcea)
        {
            this.HoursLabel.Text = vcea.NewValue.ToString();
        }

        /// <summary>
        /// When the stepper raises the value by less than one Increment, for example because it was
        /// clamped at its maximum, the minutes wrap around. With a maximum of 59, an Increment of
        /// 15 and an old value of 45, the clamped 59 gives nextMinutes 60, so the value becomes 60
        /// − (59 + 1) = 0. Setting stepper.Value raises this handler again with a lower value,
        /// which only updates the label.
        /// </summary>
        private void OnMinutesChanged(object sender, ValueChangedEventArgs vcea)
        {
            double correctMinutes = vcea.NewValue;

            if (vcea.NewValue > vcea.OldValue)
            {
                Stepper stepper = sender as Stepper;
                double nextMinutes = vcea.OldValue + stepper.Increment;

                if (nextMinutes > vcea.NewValue)
                {
                    correctMinutes = nextMinutes - (vcea.NewValue + 1);
                    stepper.Value = correctMinutes;
                }
            }

            this.MinutesLabel.Text = correctMinutes.ToString();
        }

        private void OnMinutesStepChanged(object sender, ValueChangedEventArgs vcea)
        {
            // The step control may report fractional values, so the value is rounded to whole
            // minutes. The Increment and label change only when the rounded step differs; a move
            // from 14.6 to 15.2 keeps a step of 15.
            double correctStep = Math.Round(vcea.NewValue);

            if (correctStep != this.MinutesStepper.Increment)
            {
                this.MinutesStepper.Increment = correctStep;
                this.StepperLabel.Text = correctStep.ToString();
            }
        }
        #endregion

        #region Enable and disable button   
        /// <summary>
        /// Only the button's style changes here; IsEnabled is left untouched.
        /// </summary>
        private void CanClickAddHours(object sender, EventArgs ea)
        {
            bool success = (ea as DisplayMessageEventArgs).Success;

            HoursRegistrationApp app = Application.Current as HoursRegistrationApp;

            this.AddHoursButton.Style = success ? (Style) app.Resources["enableButtonStyle"] :
                                              (Style) app.Resources["disableButtonStyle"];
        }
        #endregion

        #region Bugfixes
        /// <summary>
        /// Any edit that introduces a space, period, comma or minus sign is undone by restoring the
        /// previous text. Setting Text raises this handler again with the old value, which passes
        /// the check.
        /// </summary>
        private void Distance_TextChanged(object sender, TextChangedEventArgs tcea)
        {
            if (tcea.NewTextValue.Contains(" ") || tcea.NewTextValue.Contains(".") ||
                tcea.NewTextValue.Contains(",") || tcea.NewTextValue.Contains("-"))
            {
                this.DistanceEntry.Text = tcea.OldTextValue;
            }
        }
        #endregion
	}
}
