// Stand-in for the phone that runs the app (the host; Android doesn't run here): its main thread,
// the launch of the MainLauncher activity, sleep and resume, showing each page with the renderers
// registered for its elements, and the alerts and dialogs that wait for whoever drives the app (the
// launcher, a test) to answer them as a person would.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Android.App
{
    public static class Phone
    {
        static readonly BlockingCollection<Action> mainQueue = new BlockingCollection<Action>();
        static readonly Thread mainThread = new Thread(MainLoop) { IsBackground = true, Name = "main" };
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers =
            new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        static readonly BlockingCollection<Alert> alerts = new BlockingCollection<Alert>();
        static readonly BlockingCollection<Dialog> dialogs = new BlockingCollection<Dialog>();
        static readonly object alertSubscriber = new object();
        static Exception crash;

        static Phone()
        {
            mainThread.Start();
        }

        /// <summary>The app's own storage (Application.Properties lives here).</summary>
        public static string DataDirectory { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "android-stand-in");

        /// <summary>The page on the screen.</summary>
        public static Page ShownPage { get; private set; }

        internal static bool OnMainThread => Thread.CurrentThread == mainThread;

        static void MainLoop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            foreach (Action action in mainQueue.GetConsumingEnumerable())
            {
                // An exception here does not end the process in this stub, unlike an uncaught
                // exception on Android's main thread, which stops the app; the first one is kept,
                // and each later Run throws an InvalidOperationException with it as the inner
                // exception until Launch clears it.
                try { action(); }
                catch (Exception e) { crash = crash ?? e; }
                lock (mainQueue) Monitor.PulseAll(mainQueue);
            }
        }

        public static void Post(Action action) => mainQueue.Add(action);

        /// <summary>Runs on the main thread and waits for the result.</summary>
        public static T Run<T>(Func<T> func)
        {
            if (crash != null)
                throw new InvalidOperationException("The app has stopped", crash);
            if (OnMainThread)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public static void Run(Action action) => Run(() => { action(); return true; });

        /// <summary>Waits, while the main thread works, until the condition holds there.</summary>
        public static void WaitUntil(Func<bool> condition, int seconds = 30)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!Run(condition))
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("The app did not get there in time");
                lock (mainQueue) Monitor.Wait(mainQueue, 100);
            }
        }

        /// <summary>Starts the app: the assembly's MainLauncher activity, its OnCreate, then the app's start.</summary>
        public static Activity Launch(Assembly app)
        {
            Type launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            crash = null;
            while (alerts.TryTake(out _)) { }
            while (dialogs.TryTake(out _)) { }
            return Run(() =>
            {
                var activity = (Activity)Activator.CreateInstance(launcher);
                activity.OnCreate(null);
                Application.Current.SendStart();
                return activity;
            });
        }

        public static void Sleep() => Run(() => Application.Current.SendSleep());

        public static void Resume() => Run(() => Application.Current.SendResume());

        /// <summary>The person presses Android's back button.</summary>
        public static void PressBack() => Run(() => Application.Current.MainPage.SendBackButtonPressed());

        /// <summary>Clears the app's data, as Android's settings do.</summary>
        public static void ClearData()
        {
            if (Directory.Exists(DataDirectory))
                Directory.Delete(DataDirectory, true);
        }

        internal static void ShowPage(Page page)
        {
            if (page is NavigationPage navigation)
            {
                navigation.IsPlatformEnabled = true;
                navigation.Pushed += (sender, e) => ShowPage(navigation.CurrentPage);
                navigation.Popped += (sender, e) => ShowPage(navigation.CurrentPage);
                page = navigation.CurrentPage;
            }
            ShownPage = page;
            Render(page);
        }

        static void Render(Element element)
        {
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
                Type rendererType = Registrar.Registered.GetHandlerType(element.GetType());
                if (rendererType != null && typeof(IVisualElementRenderer).IsAssignableFrom(rendererType))
                {
                    IVisualElementRenderer renderer = renderers.GetValue(visual,
                        _ => (IVisualElementRenderer)Activator.CreateInstance(rendererType));
                    renderer.SetElement(visual);
                }
            }
            foreach (Element child in ((IElementController)element).LogicalChildren.ToList())
                Render(child);
        }

        /// <summary>The renderer that Android made for this element.</summary>
        public static IVisualElementRenderer RendererOf(VisualElement element) =>
            renderers.TryGetValue(element, out IVisualElementRenderer renderer) ? renderer : null;

        internal static void ListenForAlerts()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(alertSubscriber, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(alertSubscriber, Page.AlertSignalName,
                (page, arguments) => alerts.Add(new Alert(arguments)));
        }

        internal static void ShowDialog(Dialog dialog) => dialogs.Add(dialog);

        /// <summary>The next alert that the app shows.</summary>
        public static Alert NextAlert(int seconds = 30) => Next(alerts, seconds);

        /// <summary>The next dialog that the app shows.</summary>
        public static Dialog NextDialog(int seconds = 30) => Next(dialogs, seconds);

        static T Next<T>(BlockingCollection<T> pending, int seconds)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(seconds);
            T item;
            while (!pending.TryTake(out item, 100))
            {
                Run(() => { });
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("The app showed nothing");
            }
            return item;
        }

        public sealed class Alert
        {
            readonly AlertArguments arguments;

            internal Alert(AlertArguments arguments) { this.arguments = arguments; }

            public string Title => arguments.Title;
            public string Message => arguments.Message;
            public string Accept => arguments.Accept;
            public string Cancel => arguments.Cancel;

            // The person taps one of the alert's buttons.
            public void Tap(string button)
            {
                if (button != Accept && button != Cancel)
                    throw new ArgumentException($"The alert has no button '{button}'");
                Run(() => arguments.SetResult(button == Accept));
            }

            public override string ToString() => $"{Title}: {Message}";
        }

        sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Phone.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
