/*
 * Acts as the Xamarin.Forms application root: the constructor builds one shared manager, the
 * login, booked-hours and add-hours pages and their view models, and the page methods then swap
 * MainPage between those same instances. Session data is kept in Application.Properties. OnSleep
 * writes the credentials when the user chose to stay logged in, and OnStart and OnResume read them
 * back through SetLoginData to log in automatically. Logout deletes the credentials but leaves the
 * stored service URL, which only OnEnteringApp writes.
 */
using System.Collections.Generic;
using Jalvilia.Urenadministratie.Manager;
using Jalvilia.Urenadministratie.ViewModels;
using Jalvilia.Urenadministratie.Views;
using Xamarin.Forms;

namespace Jalvilia.Urenadministratie
{
    public class HoursRegistrationApp : Application
    {
        /// <summary>
        /// Keys into Properties; the URL key is written only by OnEnteringApp, and the other four
        /// are written by OnSleep and removed by OnLogoutCommandClicked.
        /// </summary>
        const string SettingWebUrl = "_sessionWebUrl";
        const string SettingUsername = "_sessionUsername";
        const string SettingPassword = "_sessionPassword";
        const string SettingUserGuid = "_sessionUserGuid";
        const string SettingStayLoggedIn = "_sessionStayLoggedIn";

        /// <summary>
        /// Created once and reused across every navigation, so the manager and the pages keep their
        /// state for the lifetime of the app.
        /// </summary>
        readonly HoursRegistrationManager OwnManager;
        readonly LoginPage OwnLoginPage;
        readonly BookedHoursPage OwnBookedHoursPage;
        readonly AddHoursPage OwnAddHoursPage;

        public HoursRegistrationApp()
        {
            // Runs first in the constructor, so the style dictionary exists before any page below
            // is constructed.
            SetGlobalAppStyles();

            OwnManager = new HoursRegistrationManager(Device.OS == TargetPlatform.Android);

            var getHoursToolbar = new ToolbarItem
            {
                Text = "Urenboekingen",
                Icon = "gethours.png",
                Command = new Command(OnGetHoursCommandClicked),
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            var addHoursToolbar = new ToolbarItem
            {
                Text = "Toevoegen",
                Icon = "addhours.png",
                Command = new Command(OnAddHoursCommandClicked),
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            var logoutToolbar = new ToolbarItem
            {
                Text = "Uitloggen",
                Icon = "logout.png",
                Command = new Command(OnLogoutCommandClicked),
                Order = ToolbarItemOrder.Primary,
                Priority = 1
            };

            // The same logoutToolbar instance goes into both lists. Each page's toolbar offers the
            // other page's button plus logout, which sorts after it by its higher Priority.
            var bookedHoursToolbars = new List<ToolbarItem>() { addHoursToolbar, logoutToolbar };
            var addHoursToolbars = new List<ToolbarItem>() { getHoursToolbar, logoutToolbar };

            // The same view model instances reach both AddHoursSelectionViewModel and the
            // selection pages, so both work on one object per key.
            var tasksViewModels = new Dictionary<string, TasksViewModel>
                { { "Taak", new TasksViewModel(OwnManager) } };

            var projectsViewModels = new Dictionary<string, ProjectsViewModel>
            {
                { "Eigen", new ProjectsViewModel(OwnManager, "Eigen") },
                { "Klant", new ProjectsViewModel(OwnManager, "Klant") },
                { "Intern", new ProjectsViewModel(OwnManager, "Intern") },
                { "Beheer", new ProjectsViewModel(OwnManager, "Beheer") },
                { "Direct op klant", new ProjectsViewModel(OwnManager, "Direct op klant") }
            };

            // Each key indexes the view model dictionaries above, so any key here must exist
            // there, or construction throws KeyNotFoundException.
            var selectionsPages = new Dictionary<string, ContentPage>
            {
                {"Taak",
                    new TaskSelectionPage(tasksViewModels["Taak"])},
                {"Eigen",
                    new ProjectSelectionPage(projectsViewModels["Eigen"])},
                {"Klant",
                    new ProjectSelectionPage(projectsViewModels["Klant"])},
                {"Intern",
                    new ProjectSelectionPage(projectsViewModels["Intern"])},
                {"Beheer",
                    new ProjectSelectionPage(projectsViewModels["Beheer"])},
                {"Direct op klant",
                    new ProjectSelectionPage(projectsViewModels["Direct op klant"])}
            };

            OwnLoginPage = new LoginPage(
                new LoginViewModel(OwnManager, ""));
            OwnBookedHoursPage = new BookedHoursPage(
                new BookedHoursHeaderViewModel(OwnManager), bookedHoursToolbars);
            OwnAddHoursPage = new AddHoursPage(
                new AddHoursSelectionViewModel(OwnManager, tasksViewModels, projectsViewModels),
                selectionsPages, addHoursToolbars);
        }

        /// <summary>
        /// Both button styles are identical except for the background, crimson for enabled and gray
        /// for disabled. The two list styles differ only in IsGroupingEnabled.
        /// </summary>
        private void SetGlobalAppStyles()
        {
            var crimson = Color.FromHex("CF0D2C");
            var gray = Color.FromHex("CCCCCC");

            var progressStyle = new Style(typeof(ActivityIndicator))
            {
                Setters = {
                    new Setter {Property = ActivityIndicator.ColorProperty, Value = crimson}
                }
            };
            var enableButtonStyle = new Style(typeof(Button))
            {
                Setters = {
                    new Setter { Property = Button.TextColorProperty, Value = Color.White },
                    new Setter { Property = Button.FontSizeProperty, Value = 20 },
                    new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = crimson },
                    new Setter { Property = Button.BorderRadiusProperty, Value = 5 }
                }
            };
            var disableButtonStyle = new Style(typeof(Button))
            {
                Setters = {
                    new Setter { Property = Button.TextColorProperty, Value = Color.White },
                    new Setter { Property = Button.FontSizeProperty, Value = 20 },
                    new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = gray },
                    new Setter { Property = Button.BorderRadiusProperty, Value = 5 }
                }
            };

            var listViewStyle = new Style(typeof(ListView))
            {
                Setters = {
                    new Setter { Property = ListView.HasUnevenRowsProperty, Value = true },
                    new Setter { Property = ListView.SeparatorVisibilityProperty, Value = SeparatorVisibility.Default },
                    new Setter { Property = ListView.SeparatorColorProperty, Value = crimson }
                }
            };
            var groupedListViewStyle = new Style(typeof(ListView))
            {
                Setters = {
                    new Setter { Property = ListView.IsGroupingEnabledProperty, Value = true },
                    new Setter { Property = ListView.HasUnevenRowsProperty, Value = true },
                    new Setter { Property = ListView.SeparatorVisibilityProperty, Value = SeparatorVisibility.Default },
                    new Setter { Property = ListView.SeparatorColorProperty, Value = crimson }
                }
            };

            // Assigning a new ResourceDictionary replaces any existing resources, and the styles
            // become available under these five keys.
            Resources = new ResourceDictionary
            {
                { "progressStyle", progressStyle },
                { "enableButtonStyle", enableButtonStyle },
                { "disableButtonStyle", disableButtonStyle },
                { "listViewStyle", listViewStyle },
                { "groupedListViewStyle", groupedListViewStyle }
            };
        }

        /// <summary>
        /// Properties[key] throws when a key is missing, so the auto-login branch relies on OnSleep
        /// having stored all the credential keys and on OnEnteringApp having stored the URL. A
        /// stored StayLoggedIn of false skips the login but still lets the URL be handed to the
        /// login page.
        /// </summary>
        private void SetLoginData()
        {
            if (Properties.ContainsKey(SettingStayLoggedIn))
            {
                var login = (bool) Properties[SettingStayLoggedIn];
                if (login)
                {
                    OwnManager.AutomaticLogin(Properties[SettingWebUrl].ToString(),
                        Properties[SettingUsername].ToString(),
                        Properties[SettingPassword].ToString(),
                        Properties[SettingUserGuid].ToString(), login);
                }
            }
            if (Properties.ContainsKey(SettingWebUrl))
            {
                // The URL is applied whether or not auto-login ran, so a logged-out user still
                // gets the previously used service address on the login page.
                OwnLoginPage.SetWebServiceUrl(Properties[SettingWebUrl].ToString());
            }
        }

        protected override void OnStart()
        {
            SetLoginData();
            // The decision uses the manager's state after SetLoginData, so a successful automatic
            // login goes straight to the booked hours.
            if (!OwnManager.IsLoggedIn())
            {
                MainPage = OwnLoginPage;
            }
            else
            {
                OnGetHoursCommandClicked();
            }
        }
        protected override void OnSleep()
        {
            // Nothing is written or removed when this check fails, so values stored by an earlier
            // sleep stay until logout clears them.
            if (OwnManager.IsLoggedIn() && OwnManager.SessionStayLoggedIn)
            {
                // App is put to sleep: We need to save the login credentials
                Properties.Remove(SettingUsername);
                // Add throws on an existing key, so every key is removed before it is added again.
                Properties.Remove(SettingPassword);
                Properties.Remove(SettingUserGuid);
                Properties.Remove(SettingStayLoggedIn);

                Properties.Add(SettingUsername, OwnManager.SessionUsername);
                Properties.Add(SettingPassword, OwnManager.SessionPassword);
                Properties.Add(SettingUserGuid, OwnManager.SessionUserGuid);
                Properties.Add(SettingStayLoggedIn, OwnManager.SessionStayLoggedIn);
            }
        }
        /// <summary>
        /// Unlike OnStart, this only restores the session and leaves MainPage as it was.
        /// </summary>
        protected override void OnResume()
        {
            // App is resumed: We can restore our login credentials
            SetLoginData();
        }

        public void OnGetHoursCommandClicked()
        {
            // A fresh NavigationPage wraps the same page instance each time, which resets the
            // navigation stack. The page is initialized only after it becomes MainPage.
            MainPage = new NavigationPage(OwnBookedHoursPage);
            OwnBookedHoursPage.InitializeBookedHours();
        }
        public void OnAddHoursCommandClicked()
        {
            MainPage = new NavigationPage(OwnAddHoursPage);
            OwnAddHoursPage.InitializeAddHours();
        }
        /// <summary>
        /// Editing reuses the add page; only the initialization differs, taking the booked-hours
        /// ID.
        /// </summary>
        public void OnEditHoursCommandClicked(string bookedHoursID)
        {
            MainPage = new NavigationPage(OwnAddHoursPage);
            OwnAddHoursPage.InitializeEditHours(bookedHoursID);
        }
        public void OnLogoutCommandClicked()
        {
            // The manager is logged out first, then the stored credentials are deleted so the next
            // OnStart or OnResume cannot log in automatically. SettingWebUrl is deliberately kept.
            OwnManager.Logout();

            Properties.Remove(SettingUsername);
            Properties.Remove(SettingPassword);
            Properties.Remove(SettingUserGuid);
            Properties.Remove(SettingStayLoggedIn);

            MainPage = OwnLoginPage;
        }
        public void OnEnteringApp(string serviceUrl)
        {
            // Removing before adding replaces any earlier URL, because Add would throw on an
            // existing key.
            Properties.Remove(SettingWebUrl);
            Properties.Add(SettingWebUrl, serviceUrl);

            // After the URL is stored, the app switches to the booked hours page.
            OnGetHoursCommandClicked();
        }
    }
}
