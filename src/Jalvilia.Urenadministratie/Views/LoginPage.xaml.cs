/*
 * Handles user login as a view over LoginViewModel. The constructor subscribes to the view model's
 * result and can-login events before binding it. A failed login shows the view model's message,
 * and a successful one hands the web service URL to the application through OnEnteringApp.
 * SetWebServiceUrl writes into the bound view model, so it only works after construction.
 */
using System;
using System.Linq;

using Xamarin.Forms;

using Jalvilia.Urenadministratie.ViewModels;
using Jalvilia.Urenadministratie.ViewModels.Response;
using Messier16.Forms.Controls;

namespace Jalvilia.Urenadministratie.Views
{
	public partial class LoginPage : ContentPage
	{
        #region Properties
        private LoginViewModel Context
        {
            get { return BindingContext as LoginViewModel; }
        }
        #endregion

        public LoginPage(LoginViewModel viewModel)
		{
			InitializeComponent ();

            viewModel.NotifyView += this.FinalizeLogin;
            viewModel.NotifyCanLogin += this.CanClickLogin;

            this.BindingContext = viewModel;
        }

        #region Enable and disable button   
        /// <summary>
        /// Only the button's style follows the view model's Success flag; IsEnabled is not changed
        /// here.
        /// </summary>
        private void CanClickLogin(object sender, EventArgs ea)
        {
            bool success = (ea as DisplayMessageEventArgs).Success;

            HoursRegistrationApp app = Application.Current as HoursRegistrationApp;

            this.LoginButton.Style = success ? (Style)app.Resources["enableButtonStyle"] :
                                               (Style)app.Resources["disableButtonStyle"];
        }
        #endregion

        #region Button clicked
        /// <summary>
        /// Flips the masking instead of reading the checkbox value, so the field stays in step with
        /// the checkbox only while both start in matching states.
        /// </summary>
        private void OnShowPassword(object sender, CheckedChangedEventArgs ccea)
        {
            this.PasswordField.IsPassword = !this.PasswordField.IsPassword;
        }
        #endregion

        #region Handler for LoginSuccessEvent from ViewModel
        /// <summary>
        /// A non-null argument means verification failed and carries the message. A null argument
        /// means success, and the URL is read from the sending view model.
        /// </summary>
        public async void FinalizeLogin(object sender, EventArgs ea)
        {
            if (ea != null)
            {
                string message = (ea as DisplayMessageEventArgs).DisplayMessage;

                await DisplayAlert("Verificatie mislukt", message, "OK");
            }
            else
            {
                LoginViewModel vm = sender as LoginViewModel;

                (Application.Current as HoursRegistrationApp).OnEnteringApp(vm.WebServiceUrl);
            }
        }
        #endregion

        #region Init WebServiceUrl
        public void SetWebServiceUrl(string url)
        {
            this.Context.WebServiceUrl = url;
        }
        #endregion
	}
}
