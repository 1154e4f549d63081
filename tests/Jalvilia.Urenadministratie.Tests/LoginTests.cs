/*
 * Tests the login page and session handling by driving the app as a user would. Each test starts
 * from the cleared data that the AppTest constructor leaves. The tests cover field state and
 * button styles, failed logins and their alerts, the password toggle, and how a session is kept or
 * forgotten across sleep, relaunch, resume and logout. In several tests, Phone.Sleep before Launch
 * is the point where stored properties are expected to be saved.
 */
using Android.App;
using Jalvilia.Urenadministratie.Views;
using Xamarin.Forms;
using Xunit;

namespace Jalvilia.Urenadministratie.Tests
{
    public class LoginTests : AppTest
    {
        public LoginTests(WebService service) : base(service) { }

        /// <summary>
        /// Assert.Same on the result checks that the button holds this exact resource instance, not
        /// just an equal style.
        /// </summary>
        static object Style(string key) => Phone.Run(() => Application.Current.Resources[key]);

        [Fact]
        public void StartWithoutStoredSessionShowsTheEmptyLoginPage()
        {
            Page page = Launch();

            Assert.IsType<LoginPage>(page);
            Assert.Equal("", Phone.Run(() => Named<Entry>(page, "WebServiceUrl").Text));
        }

        [Fact]
        public void LoginButtonStyleFollowsTheFilledFieldsAndLoginShowsTheBookedHours()
        {
            Page page = Launch();
            Button login = Named<Button>(page, "LoginButton");
            Type(Named<Entry>(page, "WebServiceUrl"), Service.Url);
            Type(Named<Entry>(page, "Username"), "anna");
            // With only two of the three fields filled, the button still has the disabled style.
            // Typing the password switches it.
            Assert.Same(Style("disableButtonStyle"), Phone.Run(() => login.Style));

            Type(Named<Entry>(page, "PasswordField"), "welkom01");
            Assert.Same(Style("enableButtonStyle"), Phone.Run(() => login.Style));

            Tap(login);
            Page bookedHours = WaitForBookedHours();
            Assert.Equal("Laatste 7 dagen", Phone.Run(() => Named<Label>(bookedHours, "SearchBookedHoursLabel").Text));
        }

        /// <summary>
        /// A null URL means the running service's URL. Port 1 is expected to give a connection
        /// failure, and the space in the host gives a format error. StartsWith allows for detail
        /// after the message.
        /// </summary>
        [Theory]
        [InlineData("anna", "fout", null, "Gebruikersnaam of wachtwoord is onjuist.")]
        [InlineData("anna", "welkom01", "https://localhost:1/", "Verbinding mislukt - ")]
        [InlineData("anna", "welkom01", "https://local host/", "Verbinding mislukt - Ingevoerde webservice adres is onjuist (verkeerde formaat)")]
        public void FailedLoginShowsVerificationFailed(string username, string password, string url, string message)
        {
            Page page = Launch();
            Type(Named<Entry>(page, "WebServiceUrl"), url ?? Service.Url);
            Type(Named<Entry>(page, "Username"), username);
            Type(Named<Entry>(page, "PasswordField"), password);
            Tap(Named<Button>(page, "LoginButton"));

            Assert.StartsWith(message, Answer("Verificatie mislukt", "OK").Message);
            Assert.IsType<LoginPage>(Shown);
            // After a failed login the password field keeps what was typed.
            Assert.Equal(password, Phone.Run(() => Named<Entry>(page, "PasswordField").Text));
        }

        [Fact]
        public void ShowPasswordTogglesThePasswordField()
        {
            Page page = Launch();
            Entry password = Named<Entry>(page, "PasswordField");
            // Find returns the first CheckBox on the page, which here is the show-password box.
            CheckBox showPassword = Find<CheckBox>(page);

            Phone.Run(() => showPassword.IsChecked = true);
            Assert.False(Phone.Run(() => password.IsPassword));
            Phone.Run(() => showPassword.IsChecked = false);
            Assert.True(Phone.Run(() => password.IsPassword));
        }

        [Fact]
        public void StayLoggedInSessionSurvivesSleepRestartAndResume()
        {
            LogIn("anna", "welkom01");
            // Sleep before the relaunch, so the following Launch starts from what was stored and
            // goes straight to the booked hours page.
            Phone.Sleep();

            Page page = Launch();
            Assert.IsType<BookedHoursPage>(page);
            WaitForBookedHours();
            Phone.Sleep();
            // After sleep and resume the toolbar still works and opens the add page.
            Phone.Resume();
            TapToolbar("Toevoegen");
            Assert.IsType<AddHoursPage>(WaitFor<AddHoursPage>());
        }

        [Fact]
        public void WithoutStayLoggedInRestartShowsLoginPageWithTheLastUrl()
        {
            Page page = Launch();
            // The stay-logged-in switch is turned off before logging in, so the restart must show
            // the login page.
            Phone.Run(() => Find<Switch>(page).IsToggled = false);
            Type(Named<Entry>(page, "WebServiceUrl"), Service.Url);
            Type(Named<Entry>(page, "Username"), "anna");
            Type(Named<Entry>(page, "PasswordField"), "welkom01");
            Tap(Named<Button>(page, "LoginButton"));
            WaitForBookedHours();
            Phone.Sleep();

            page = Launch();
            Assert.IsType<LoginPage>(page);
            Assert.Equal(Service.Url, Phone.Run(() => Named<Entry>(page, "WebServiceUrl").Text));
            // Only the URL is filled in again. The username comes back null, not empty.
            Assert.Null(Phone.Run(() => Named<Entry>(page, "Username").Text));
        }

        [Fact]
        public void LogoutForgetsTheCredentialsButNotTheUrl()
        {
            LogIn("anna", "welkom01");
            Phone.Sleep();
            // After Sleep the stored properties include the session password.
            Assert.True(Phone.Run(() => Application.Current.Properties.ContainsKey("_sessionPassword")));

            TapToolbar("Uitloggen");

            Page page = Shown;
            Assert.IsType<LoginPage>(page);
            Assert.Equal(Service.Url, Phone.Run(() => Named<Entry>(page, "WebServiceUrl").Text));
            // Logout leaves exactly one stored key, the URL. The final relaunch shows the login
            // page.
            Assert.Equal(new[] { "_sessionWebUrl" }, Phone.Run(() => Application.Current.Properties.Keys));
            Phone.Sleep();
            Assert.IsType<LoginPage>(Launch());
        }

        [Fact]
        public void CallRefusedAsFailedLoginShowsItsAlertAndLogsOut()
        {
            LogIn("anna", "welkom01");
            Phone.Sleep();
            // The stored session's password no longer holds on the service.
            Phone.Run(() =>
            {
                // The stored password is replaced, so the next Launch logs in with a password the
                // service refuses.
                Application.Current.Properties["_sessionPassword"] = "verlopen";
                Application.Current.SavePropertiesAsync();
            });

            Launch();

            // The refused call shows its own alert, and then the app returns to the login page.
            Assert.Equal("U bent niet (meer) ingelogd.", Answer("Uren ophalen mislukt", "OK").Message);
            Phone.WaitUntil(() => Phone.ShownPage is LoginPage);
        }
    }
}
