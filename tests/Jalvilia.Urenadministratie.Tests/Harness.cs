/*
 * Starts the web service as a separate dotnet process on a free loopback port, waits up to 60
 * seconds for it to print that it is listening, and kills it on dispose. xUnit builds one
 * WebService for the "App" collection and passes it to every AppTest. Test parallelization is
 * turned off for the whole assembly, so tests run one at a time against that one process. Each
 * AppTest constructor clears the app's data directory, so every test starts without a stored
 * session. The helpers reach the app's pages and view models through Phone.Run and wait with
 * Phone.WaitUntil.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.App;
using Jalvilia.Urenadministratie.Droid;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalvilia.Urenadministratie.Tests
{
    /// <summary>The web service stand-in on its own port, with a fresh copy of its seed data.</summary>
    public sealed class WebService : IDisposable
    {
        readonly Process process;

        public WebService()
        {
            Url = $"https://localhost:{FreePort()}/";
            // The URL is chosen before the process starts and passed with --urls, so the tests
            // know the address without reading it from the output.
            process = Process.Start(new ProcessStartInfo("dotnet", $"WebService.dll --urls {Url}")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            var listening = new ManualResetEventSlim();
            // The handler is attached before BeginOutputReadLine, and no output lines are
            // delivered until that call, so the listening line cannot be missed.
            process.OutputDataReceived += (sender, e) => { if (e.Data?.Contains("Now listening on") == true) listening.Set(); };
            process.BeginOutputReadLine();
            // Standard error is redirected as well, so it is read too to keep that pipe drained.
            process.BeginErrorReadLine();
            // If this assert fails while the fixture is built, every test in the "App" collection
            // fails.
            Assert.True(listening.Wait(TimeSpan.FromSeconds(60)), "The web service did not start");
        }

        public string Url { get; }

        /// <summary>
        /// Binding to port 0 lets the OS pick an unused port. The listener is stopped before
        /// returning, so the caller can bind the port itself.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // WaitForExit after Kill ensures the process has ended before the fixture is finished.
            process.Kill();
            process.WaitForExit();
        }
    }

    /// <summary>
    /// The name ties this definition to the [Collection("App")] attribute on AppTest. That is how
    /// its WebService reaches the AppTest constructors.
    /// </summary>
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<WebService> { }

    /// <summary>Drives the app on the phone stand-in as a person would.</summary>
    [Collection("App")]
    public abstract class AppTest
    {
        protected readonly WebService Service;

        protected AppTest(WebService service)
        {
            Service = service;
            // The data directory is set before ClearData, so ClearData works on this temp folder.
            Phone.DataDirectory = Path.Combine(Path.GetTempPath(), "urenadministratie-tests");
            Phone.ClearData();
        }

        protected static Page Launch()
        {
            Phone.Launch(typeof(MainActivity).Assembly);
            return Shown;
        }

        protected static Page Shown => Phone.Run(() => Phone.ShownPage);

        protected static T WaitFor<T>() where T : Page
        {
            // WaitFor waits until a page of type T is shown, then reads it again through Shown and
            // casts it.
            Phone.WaitUntil(() => Phone.ShownPage is T);
            return (T)Shown;
        }

        protected static T Named<T>(Page page, string name) where T : Element => Phone.Run(() => page.FindByName<T>(name));

        /// <summary>
        /// Find searches the page's logical children depth first and returns the first T that
        /// matches. With no predicate, this is the first T of any kind. First throws when nothing
        /// matches.
        /// </summary>
        protected static T Find<T>(Page page, Func<T, bool> which = null) where T : Element =>
            Phone.Run(() => page.LogicalChildren.SelectMany(Descendants).OfType<T>().First(e => which == null || which(e)));

        /// <summary>
        /// Yields the element itself, then the descendants of each logical child in order, which
        /// gives a pre-order walk.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Element> Descendants(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));

        protected static void Type(Entry entry, string text) => Phone.Run(() => entry.Text = text);

        protected static void Tap(Button button) => Phone.Run(() =>
        {
            // A disabled or hidden button fails the test here, before the click is sent.
            Assert.True(button.IsEnabled && button.IsVisible, $"'{button.Text}' can't be tapped");
            ((IButtonController)button).SendClicked();
        });

        /// <summary>
        /// Single makes the test fail when no toolbar item, or more than one, carries the text.
        /// </summary>
        protected static void TapToolbar(string text) => Phone.Run(() =>
            ((IMenuItemController)Phone.ShownPage.ToolbarItems.Single(t => t.Text == text)).Activate());

        /// <summary>Picks the list row whose item fits.</summary>
        protected static void Pick<T>(ListView list, Func<T, bool> which) => Phone.Run(() =>
            list.SelectedItem = Items<T>(list).First(which));

        /// <summary>
        /// When grouping is on, ItemsSource holds groups that are themselves enumerable. Their
        /// items are flattened into one array in group order.
        /// </summary>
        protected static T[] Items<T>(ListView list) => Phone.Run(() =>
            list.IsGroupingEnabled
                ? ((System.Collections.IEnumerable)list.ItemsSource).Cast<System.Collections.IEnumerable>().SelectMany(g => g.Cast<T>()).ToArray()
                : ((System.Collections.IEnumerable)list.ItemsSource).Cast<T>().ToArray());

        /// <summary>The row as the list shows it, with its bindings.</summary>
        protected static View Row(ListView list, object item) => Phone.Run(() =>
        {
            // A new cell is built from the list's template with the item as binding context and
            // the list as parent, so the test sees the row's bound values.
            var cell = (ViewCell)list.ItemTemplate.CreateContent();
            cell.BindingContext = item;
            cell.Parent = list;
            return cell.View;
        });

        protected static Phone.Alert Answer(string title, string button)
        {
            Phone.Alert alert = Phone.NextAlert();
            Assert.Equal(title, alert.Title);
            alert.Tap(button);
            return alert;
        }

        /// <summary>
        /// The URL, username and password are typed before the tap, and the method returns once the
        /// booked hours page has finished its first service call.
        /// </summary>
        protected static Page LogIn(string username, string password, string url)
        {
            Page login = Launch();
            Type(Named<Entry>(login, "WebServiceUrl"), url);
            Type(Named<Entry>(login, "Username"), username);
            Type(Named<Entry>(login, "PasswordField"), password);
            Tap(Named<Button>(login, "LoginButton"));
            return WaitForBookedHours();
        }

        protected Page LogIn(string username, string password) => LogIn(username, password, Service.Url);

        protected static Page WaitForBookedHours()
        {
            Page page = WaitFor<Views.BookedHoursPage>();
            // BusyCallingService going false marks the end of the page's first load.
            Phone.WaitUntil(() => !((ViewModels.BookedHoursViewModel)page.BindingContext).BusyCallingService);
            return page;
        }

        protected Page OpenAddHours(string username, string password)
        {
            LogIn(username, password);
            return OpenAddHours();
        }

        /// <summary>Taps the toolbar's add item and waits until the page is set up.</summary>
        protected static Page OpenAddHours()
        {
            // The handler goes on the binding context of the page shown right after the tap. It is
            // attached in the same Phone.Run call as the tap.
            Raised(nameof(ViewModels.AddHoursViewModel.NotifyInitializeView), () =>
            {
                TapToolbar("Toevoegen");
                return Phone.ShownPage.BindingContext;
            });
            return Shown;
        }

        /// <summary>Picks a selection type on the add page and waits until its page has loaded.</summary>
        protected static TPage ChooseType<TPage>(Page add, string type) where TPage : Page
        {
            Pick<ViewModels.DataView.SelectionTypeViewModelItem>(Find<ListView>(add), t => t.SelectionType == type);
            TPage page = WaitFor<TPage>();
            // The view model type differs per page, so BusyCallingService is read by reflection.
            Phone.WaitUntil(() => !(bool)page.BindingContext.GetType().GetProperty("BusyCallingService").GetValue(page.BindingContext));
            return page;
        }

        /// <summary>Does what the person does, then waits until what it returns raises the event.</summary>
        protected static EventArgs Raised(string eventName, Func<object> act)
        {
            var raised = new ManualResetEventSlim();
            EventArgs args = null;
            Phone.Run(() =>
            {
                object source = act();
                var info = source.GetType().GetEvent(eventName);
                EventHandler handler = null;
                // The handler unsubscribes itself on the first raise, so only that event's args
                // are kept. AddEventHandler needs the event to be of type EventHandler.
                handler = (sender, e) => { args = e; info.RemoveEventHandler(source, handler); raised.Set(); };
                info.AddEventHandler(source, handler);
            });
            Phone.WaitUntil(() => raised.IsSet);
            return args;
        }

        /// <summary>
        /// Flattens the per-day groups. SingleOrDefault gives null when no booking fits and throws
        /// when more than one fits.
        /// </summary>
        protected static ViewModels.Data.BookedHoursViewModelItem Booking(Page page, Func<ViewModels.Data.BookedHoursViewModelItem, bool> which) =>
            Phone.Run(() => ((ViewModels.BookedHoursViewModel)page.BindingContext).BookedHoursPerDay.SelectMany(g => g).SingleOrDefault(which));

        protected static ViewModels.Data.BookedHoursViewModelItem Booking(Page page, string description) =>
            Booking(page, i => i.Description == description);
    }
}
