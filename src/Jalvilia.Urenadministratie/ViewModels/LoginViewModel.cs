/*
 * Holds the login form state and runs the login through HoursRegistrationManager.Login.
 * LoginCommand can run only when URL, username and password are all non-empty. Each of those
 * setters calls ChangeCanExecute, so bound controls re-check, and each check raises
 * NotifyCanLogin. During the call BusyCallingService is true. A success clears username and
 * password. NotifyView then gets null args on success, or DisplayMessageEventArgs with LoginFailed
 * set on failure.
 */
using Jalvilia.Urenadministratie.Manager;
using Jalvilia.Urenadministratie.ViewModels.Response;
using System;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Jalvilia.Urenadministratie.ViewModels
{
    public class LoginViewModel : INotifyPropertyChanged
{
        private string ownUrl;
        private string ownUsername;
        private string ownPassword;
        private bool isBusyCallingService;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler NotifyView;
        public event EventHandler NotifyCanLogin;

        /// <summary>
        /// WebServiceUrl is assigned before LoginCommand exists, which is why the setters check the
        /// command for null. StayLoggedIn starts true.
        /// </summary>
        public LoginViewModel(HoursRegistrationManager manager, string url = "")
        {
            WebServiceUrl = url;
            BusyCallingService = false;
            StayLoggedIn = true;

            LoginCommand = new Command(async nothing =>
            {
                BusyCallingService = true;
                Model.BaseResult result = await manager.Login(WebServiceUrl, Username, Password, StayLoggedIn);
                BusyCallingService = false;
                // Credentials are kept after a failure so the user can correct them.
                if (!result.Failed)
                {
                    // UserName en Password alleen leeg maken bij succes, bij falen behouden deze velden hun inhoud.
                    Username = "";
                    Password = "";
                }

                if (NotifyView != null)
                {
                    EventArgs eventArgs = null;
                    if (result.Failed)
                    {
                        // Any failure on this path is reported as a failed login.
                        eventArgs = new DisplayMessageEventArgs { Success = false, LoginFailed = true, DisplayMessage = result.Message };
                    }
                    NotifyView(this, eventArgs);
                }
            }, nothing =>
            {
                // Login needs a URL, username and password that are all non-empty. Every
                // evaluation also reports the outcome to NotifyCanLogin's listeners.
                bool canLogin = !string.IsNullOrEmpty(WebServiceUrl) && !string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password);
                
                if (NotifyCanLogin != null)
                {
                    // Only Success is set here; it mirrors the can-execute result.
                    EventArgs eventArgs = new DisplayMessageEventArgs { Success = canLogin };
                    NotifyCanLogin(this, eventArgs);
                }

                return canLogin;
            });
        }




        public ICommand LoginCommand { get; protected set; }

        public string WebServiceUrl
        {
            get
            {
                return ownUrl;
            }
            set
            {
                if (ownUrl != value)
                {
                    ownUrl = value;
                    OnPropertyChanged("WebServiceUrl");
                    // Needed because the constructor sets WebServiceUrl before LoginCommand is
                    // created.
                    if (LoginCommand != null)
                    {
                        ((Command)LoginCommand).ChangeCanExecute();
                    }
                }
            }
        }
        public string Username
        {
            get
            {
                return ownUsername;
            }
            set
            {
                if (ownUsername != value)
                {
                    ownUsername = value;
                    OnPropertyChanged("Username");
                    if (LoginCommand != null)
                    {
                        ((Command)LoginCommand).ChangeCanExecute();
                    }
                }
            }
        }
        public string Password
        {
            get
            {
                return ownPassword;
            }
            set
            {
                if (ownPassword != value)
                {
                    ownPassword = value;
                    OnPropertyChanged("Password");
                    if (LoginCommand != null)
                    {
                        ((Command)LoginCommand).ChangeCanExecute();
                    }
                }
            }
        }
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
        /// <summary>
        /// Raises no change notification. It is read only when LoginCommand runs.
        /// </summary>
        public bool StayLoggedIn { get; set; }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
