/*
 * Shows the user's booked hours, by default for the last seven days or for a date range the user
 * enters, and handles deletion of a booking. The BookedHoursViewModel raises three events. After a
 * search, the page updates its description label. When a delete starts, the page asks for
 * confirmation and calls the view model's finish command. When the delete ends, the page shows the
 * result. SearchTypeButton and UserSearchGrid's visibility together record which search mode is
 * active.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using Jalvilia.Urenadministratie.ViewModels;
using Jalvilia.Urenadministratie.ViewModels.Response;
using Jalvilia.Urenadministratie.Views;

namespace Jalvilia.Urenadministratie.Views
{
	public partial class BookedHoursPage : ContentPage
	{
        #region Properties
        private BookedHoursViewModel Context
        {
            get { return BindingContext as BookedHoursViewModel; }
        }
        #endregion

        public BookedHoursPage(BookedHoursViewModel viewModel, IList<ToolbarItem> menuItems)
        {
            foreach (var mi in menuItems)
            {
                ToolbarItems.Add(mi);
            }

            InitializeComponent();

            viewModel.NotifyView4Search += this.FinalizeBookedHours;
            viewModel.NotifyView4DeleteStart += this.StartDeleteBookedHours;
            viewModel.NotifyView4DeleteFinish += this.FinalizeDeleteBookedHours;

            BindingContext = viewModel;
        }

        /// <summary>
        /// Resets the page to last-seven-days mode before the view model is initialised and the
        /// search runs, so FinalizeBookedHours labels the results to match.
        /// </summary>
        public void InitializeBookedHours()
        {
            this.SearchTypeButton.Text = "Zelf zoeken";
            this.UserSearchGrid.IsVisible = false;
            this.Context.Initialize();

            Context.BookedHoursCommand.Execute(null);
        }
      
        /// <summary>
        /// A non-null argument carries an error message; null means the search succeeded. In that
        /// case, the label reflects the mode shown by UserSearchGrid, with dates formatted like
        /// 03-02-2024.
        /// </summary>
        public async void FinalizeBookedHours(object sender, EventArgs ea)
        {
            if (ea != null)
            {
                DisplayMessageEventArgs ownEventArgs = ea as DisplayMessageEventArgs;
                string message = ownEventArgs.DisplayMessage;

                await DisplayAlert("Uren ophalen mislukt", message, "OK");

                if (ownEventArgs.LoginFailed)
                {
                    ((Application.Current as HoursRegistrationApp)).OnLogoutCommandClicked();
                }
             }
            else
            {
                BookedHoursViewModel vm = sender as BookedHoursViewModel;

                if (this.UserSearchGrid.IsVisible)
                {
                    string fromDay = vm.EnteredFromDate.ToString("dd-MM-yyyy");
                    string untilDay = vm.EnteredUntilDate.ToString("dd-MM-yyyy");

                    this.SearchBookedHoursLabel.Text = String.Format("Van {0} t/m {1}", fromDay, untilDay);
                }
                else
                {
                    this.SearchBookedHoursLabel.Text = "Laatste 7 dagen";
                }
            }
        }

        /// <summary>
        /// The delete continues only when the user answers "Ja". The original event argument is
        /// passed on unchanged to DeleteBookedHoursFinishCommand.
        /// </summary>
        private async void StartDeleteBookedHours(object sender, EventArgs ea)
        {
            bool result = await DisplayAlert("Verwijderen", "Weet u zeker dat u deze urenboeking wilt verwijderen?", "Ja", "Nee");

            if (result && (ea != null))
            {
                (sender as BookedHoursViewModel).DeleteBookedHoursFinishCommand.Execute(ea);
            }
        }

        private async void FinalizeDeleteBookedHours(object sender, EventArgs ea)
        {
            if (ea != null)
            {
                DeleteBookedHoursEventArgs ownEventargs = ea as DeleteBookedHoursEventArgs;

                await DisplayAlert("Verwijderen", ownEventargs.DeleteMessage, "OK");
            }
        }

        #region Button clicked
        /// <summary>
        /// Switching back to the default mode sets the range to the last seven days and runs the
        /// search at once. Switching to user search only shows the date grid, and no search runs
        /// until the user starts one.
        /// </summary>
        private void OnSearchTypeClicked(object sender, EventArgs ea)
        {
            if (this.UserSearchGrid.IsVisible)
            {
                this.SearchTypeButton.Text = "Zelf zoeken";
                this.UserSearchGrid.IsVisible = false;

                Context.EnteredFromDate = DateTime.Now - new TimeSpan(7, 0, 0, 0);
                Context.EnteredUntilDate = DateTime.Now;

                Context.BookedHoursCommand.Execute(null);
            }
            else
            {
                this.SearchTypeButton.Text = "Laatste 7 dagen ophalen";
                this.UserSearchGrid.IsVisible = true;
            }
        }
        #endregion
	}
}
