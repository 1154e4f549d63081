/*
 * Drives the hours-entry page end to end, through helpers inherited from AppTest. Each test logs
 * in as a seeded user with OpenAddHours, sets or reads controls by name or type, and asserts on
 * the page's AddHoursSelectionViewModel and on the booked-hours list that a successful add returns
 * to. The static helpers wrap control reads in Phone.Run and wait with Phone.WaitUntil.
 * ChooseProject and WaitForChoice chain a type choice, a pick in the selection list, and a wait
 * until the add page is shown again with the chosen label. AddAndReturnToTheList taps add, checks
 * the success alert and hands back the list page, where Today waits for the new booking to appear.
 * The expected values depend on each user's seeded data, such as existing bookings that decide
 * which time slot is proposed.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Jalvilia.Urenadministratie.Droid.View.Controls;
using Jalvilia.Urenadministratie.ViewModels;
using Jalvilia.Urenadministratie.ViewModels.Data;
using Jalvilia.Urenadministratie.ViewModels.DataView;
using Jalvilia.Urenadministratie.Views;
using Xamarin.Forms;
using Xunit;
using Model = Jalvilia.Urenadministratie.Model;

namespace Jalvilia.Urenadministratie.Tests
{
    public class AddHoursTests : AppTest
    {
        static readonly Color Crimson = Color.FromHex("CF0D2C");

        public AddHoursTests(WebService service) : base(service) { }

        /// <summary>
        /// Casts the page's BindingContext, so it throws InvalidCastException for any page whose
        /// binding context is not the add-hours view model.
        /// </summary>
        static AddHoursSelectionViewModel Hours(Page add) => Phone.Run(() => (AddHoursSelectionViewModel)add.BindingContext);

        static string Text(Page page, string name) => Phone.Run(() => Named<Label>(page, name).Text);

        static bool Visible(Page page, string name) => Phone.Run(() => Named<VisualElement>(page, name).IsVisible);

        /// <summary>
        /// Serves both selection pages: each group in the ListView's ItemsSource is labelled by
        /// CompanyOrType when it is a ProjectsViewModelGroup, and otherwise by ProjectType after a
        /// cast to TasksViewModelGroup, which throws for any other group type.
        /// </summary>
        static string[] Groups(Page selection) => Phone.Run(() =>
            ((System.Collections.IEnumerable)Find<ListView>(selection).ItemsSource).Cast<object>()
                .Select(g => g is ProjectsViewModelGroup projects ? projects.CompanyOrType : ((TasksViewModelGroup)g).ProjectType).ToArray());

        static void ChooseProject(Page add, string type, string project)
        {
            // Opens the project list for the given type and picks the project by name. Waiting for
            // the caption label to show that name confirms that the add page is back and the
            // choice has been applied.
            Page selection = ChooseType<ProjectSelectionPage>(add, type);
            Pick<ProjectsViewModelItem>(Find<ListView>(selection), p => p.ProjectName == project);
            WaitForChoice(add, "TaskProjectCaptionLabel", project);
        }

        /// <summary>Waits until the add page is back with the choice in the label.</summary>
        static void WaitForChoice(Page add, string label, string text) =>
            Phone.WaitUntil(() => Phone.ShownPage == add && Named<Label>(add, label).Text == text);

        static Page AddAndReturnToTheList(Page add, string message)
        {
            Tap(Named<Button>(add, "AddHoursButton"));
            // The alert titled "Succes" is answered with "OK", and its message must match exactly
            // before the booked-hours list is awaited.
            Assert.Equal(message, Answer("Succes", "OK").Message);
            return WaitForBookedHours();
        }

        static BookedHoursViewModelItem Today(Page list, Func<BookedHoursViewModelItem, bool> which)
        {
            // The wait only returns once a matching booking exists, so the lookup after it finds
            // that booking instead of returning null.
            Phone.WaitUntil(() => Booking(list, which) != null);
            return Booking(list, which);
        }

        [Fact]
        public void AddWithTimesProposesTheNextFreeSlotAndBooksIt()
        {
            Page add = OpenAddHours("dirk", "welkom03");
            Assert.Equal((new TimeSpan(8, 30, 0), new TimeSpan(9, 30, 0)), Phone.Run(() => (Hours(add).EnteredStartTime, Hours(add).EnteredStopTime)));
            Assert.Equal("Uren toevoegen", Phone.Run(() => add.Title));

            ChooseProject(add, "Eigen", "Website vernieuwing");
            // Choosing a project puts its name in the caption label and its code in the details
            // label.
            Assert.Equal("P-2026-01", Text(add, "TaskProjectDetailsLabel"));
            Type(Find<Entry>(add, e => e.Placeholder == "Omschrijving"), "Wireframes");
            Page list = AddAndReturnToTheList(add, "Urenregistratie is toegevoegd.");

            BookedHoursViewModelItem booked = Today(list, i => i.Description == "Wireframes");
            Assert.Equal("Website vernieuwing", booked.ProjectTitle);
            // Bookings made with start and stop times show the duration followed by the time
            // range.
            Assert.Equal("Duur: 01:00 (Tijd: 08:30 uur - 09:30 uur)", booked.TimeDuration);
            add = OpenAddHours();
            Assert.Equal((new TimeSpan(9, 30, 0), new TimeSpan(10, 30, 0)), Phone.Run(() => (Hours(add).EnteredStartTime, Hours(add).EnteredStopTime)));
        }

        [Fact]
        public void AddIsRefusedForStopBeforeStartFutureDateAndMissingDescription()
        {
            Page add = OpenAddHours("anna", "welkom01");
            ChooseProject(add, "Intern", "Kantoorinrichting");
            Button addButton = Named<Button>(add, "AddHoursButton");
            // Until a description is typed, the button is disabled and carries the exact
            // disableButtonStyle resource instance; Assert.Same checks that it is the same object.
            Assert.False(Phone.Run(() => addButton.IsEnabled));
            Assert.Same(Phone.Run(() => Application.Current.Resources["disableButtonStyle"]), Phone.Run(() => addButton.Style));

            Type(Find<Entry>(add, e => e.Placeholder == "Omschrijving"), "Bureaus");
            Assert.True(Phone.Run(() => addButton.IsEnabled));
            // The grid's time pickers come in child order: index 0 is the start time and index 1
            // is the stop time.
            TimePicker[] times = Phone.Run(() => Named<Grid>(add, "StartEndTimesGrid").Children.OfType<TimePicker>().ToArray());
            // A stop of 14:00 before a start of 15:00 must be refused with the end-time alert.
            Phone.Run(() => { times[0].Time = new TimeSpan(15, 0, 0); times[1].Time = new TimeSpan(14, 0, 0); });
            Tap(addButton);
            Assert.Equal("De eindtijd moet na de begintijd liggen.", Answer("Uren toevoegen mislukt", "OK").Message);

            // Setting the stop to 16:00 makes the times valid, so the only fault left is
            // tomorrow's date, which gives the future-date alert.
            Phone.Run(() => { times[1].Time = new TimeSpan(16, 0, 0); Find<DatePicker>(add).Date = DateTime.Today.AddDays(1); });
            Tap(addButton);
            Assert.Equal("De datum mag niet in de toekomst liggen.", Answer("Uren toevoegen mislukt", "OK").Message);
            // After both refusals the add page is still the one shown, so nothing was booked.
            Assert.Same(add, Shown);
        }

        [Fact]
        public void ProposedSlotIsCutAtLunchAndMovesPastIt()
        {
            Page add = OpenAddHours("eva", "welkom04");
            // For Eva the proposed slot is 11:30–12:00, half an hour instead of one hour. For
            // Frank the slot starts at 12:30, so it lies past the 12:00–12:30 gap.
            Assert.Equal((new TimeSpan(11, 30, 0), new TimeSpan(12, 0, 0)), Phone.Run(() => (Hours(add).EnteredStartTime, Hours(add).EnteredStopTime)));

            add = OpenAddHours("frank", "welkom05");
            Assert.Equal((new TimeSpan(12, 30, 0), new TimeSpan(13, 30, 0)), Phone.Run(() => (Hours(add).EnteredStartTime, Hours(add).EnteredStopTime)));
        }

        [Fact]
        public void AddAsHoursAndMinutesWithTheSteppers()
        {
            Page add = OpenAddHours("bram", "welkom02");
            // Bram books with the hours and minutes steppers, so that grid is shown instead of the
            // start and end time pickers.
            Assert.True(Visible(add, "HoursMinutesGrid"));
            Assert.False(Visible(add, "StartEndTimesGrid"));

            Stepper minutes = Named<Stepper>(add, "MinutesStepper");
            // Starting from 2 hours and 45 minutes, one minute step shows minutes "0" while hours
            // stay "2". A second step shows "15", so the booking is expected to last 02:15.
            Phone.Run(() => Named<Stepper>(add, "HoursStepper").Value = 2);
            Phone.Run(() => minutes.Value = 45);
            Phone.Run(() => minutes.Value += minutes.Increment);
            Assert.Equal(("2", "0"), Phone.Run(() => (Hours(add).EnteredHours, Hours(add).EnteredMinutes)));
            Phone.Run(() => minutes.Value += minutes.Increment);
            Assert.Equal("15", Text(add, "MinutesLabel"));

            Page tasks = ChooseType<TaskSelectionPage>(add, "Taak");
            Pick<TasksViewModelItem>(Find<ListView>(tasks), t => t.Description == "Cursus C#");
            WaitForChoice(add, "TaskProjectDetailsLabel", "Cursus C#");
            Page list = AddAndReturnToTheList(add, "Urenregistratie is toegevoegd.");

            // A booking without start and stop times shows only the duration, with a trailing
            // space and no time range.
            Assert.NotNull(Today(list, i => i.ProjectTitle == "Interne scholing" && i.TimeDuration == "Duur: 02:15 "));
        }

        [Fact]
        public void ChooseTaskOfTheBookingDateGroupedPerProjectType()
        {
            Page add = OpenAddHours("anna", "welkom01");
            Page tasks = ChooseType<TaskSelectionPage>(add, "Taak");

            // Task groups must come in this order of project type: Klant, Intern, Beheer.
            Assert.Equal(new[] { "Klant", "Intern", "Beheer" }, Groups(tasks));
            TasksViewModelItem design = Items<TasksViewModelItem>(Find<ListView>(tasks)).First();
            Assert.Equal(("Noorderlicht Bouw BV", "Ontwerp startpagina"), (design.CompanyName, design.Description));
            // The interpolation formats with the current culture, so the expected text uses the
            // same decimal separator as the app: 40 planned hours and 3.5 booked.
            Assert.Equal($"(tot: {40:0.00} - {3.5:0.00})", design.PlannedBookedTimes);

            Pick<TasksViewModelItem>(Find<ListView>(tasks), t => t == design);
            // Picking a task puts its company in the caption label and its description in the
            // details label, and it preselects the task's work code.
            WaitForChoice(add, "TaskProjectCaptionLabel", "Noorderlicht Bouw BV");
            Assert.Equal("Ontwerp startpagina", Text(add, "TaskProjectDetailsLabel"));
            Assert.Equal("Ontwikkeling", Text(add, "WorkCodeLabel"));
        }

        [Fact]
        public void ChooseProjectPerTypeWithTheProjectsFinderWhereTheSettingsShowIt()
        {
            Page add = OpenAddHours("anna", "welkom01");
            // Back is pressed after each type except "Eigen", so the loop ends on the "Eigen"
            // project page, and that page is used as the finder below.
            foreach (var (type, groups) in new[] {
                ("Klant", new[] { "Noorderlicht Bouw BV", "Van Dijk Transport" }),
                ("Intern", new[] { "Intern" }),
                ("Beheer", new[] { "Beheer" }),
                ("Eigen", new[] { "Noorderlicht Bouw BV", "Intern" }) })
            {
                Page projects = ChooseType<ProjectSelectionPage>(add, type);
                Assert.Equal(groups, Groups(projects));
                if (type != "Eigen")
                    Phone.PressBack();
            }

            Page finder = Shown;
            var search = (ProjectsViewModel)Phone.Run(() => finder.BindingContext);
            Assert.True(Phone.Run(() => search.ShowProjectsFinder));
            Type(Find<Entry>(finder), "web");
            Tap(Find<Button>(finder));
            // Waits for the search call to finish before the result list is read, so the assertion
            // does not see stale items.
            Phone.WaitUntil(() => !search.BusyCallingService);
            Assert.Equal(new[] { "Website vernieuwing" }, Items<ProjectsViewModelItem>(Find<ListView>(finder)).Select(p => p.ProjectName));

            add = OpenAddHours("bram", "welkom02");
            Page projectsOfBram = ChooseType<ProjectSelectionPage>(add, "Klant");
            // With Bram's settings, the same project page hides the projects finder.
            Assert.False(Phone.Run(() => ((ProjectsViewModel)projectsOfBram.BindingContext).ShowProjectsFinder));
        }

        [Fact]
        public void DirectOnCustomerBooksAgainstTheCompanyWithDistance()
        {
            Page add = OpenAddHours("bram", "welkom02");
            // "Direct op klant" lists companies as its projects, all in one group named after the
            // type.
            Page companies = ChooseType<ProjectSelectionPage>(add, "Direct op klant");
            Assert.Equal(new[] { "Direct op klant" }, Groups(companies));
            Assert.Equal(new[] { "Noorderlicht Bouw BV", "Van Dijk Transport" }, Items<ProjectsViewModelItem>(Find<ListView>(companies)).Select(p => p.ProjectName));

            Pick<ProjectsViewModelItem>(Find<ListView>(companies), p => p.ProjectName == "Van Dijk Transport");
            WaitForChoice(add, "TaskProjectCaptionLabel", "Van Dijk Transport");
            // Choosing a company this way selects the "Reizen" work code, which makes the distance
            // entry available.
            Assert.Equal("Reizen", Text(add, "WorkCodeLabel"));
            Type(Named<Entry>(add, "DistanceEntry"), "25");
            Page list = AddAndReturnToTheList(add, "Urenregistratie is toegevoegd.");

            Assert.NotNull(Today(list, i => i.ProjectTitle == "Van Dijk Transport" && i.Distance == "25 km afgelegd"));
        }

        [Fact]
        public void WorkCodeDefaultIsPreselectedAndChangesWithDistanceForKilometres()
        {
            Page add = OpenAddHours("anna", "welkom01");
            ChooseProject(add, "Eigen", "Website vernieuwing");
            Assert.Equal("Ontwikkeling", Text(add, "WorkCodeLabel"));
            // The distance entry stays hidden until a work code for kilometres is chosen.
            Assert.False(Visible(add, "DistanceEntry"));

            Tap(Named<Button>(add, "WorkCodeButton"));
            Page workCodes = WaitFor<WorkCodeSelectionPage>();
            Assert.Equal(new[] { "Ontwikkeling", "Reizen" }, Items<Model.WorkCodeItem>(Find<ListView>(workCodes)).Select(w => w.WorkCodeName));
            Pick<Model.WorkCodeItem>(Find<ListView>(workCodes), w => w.WorkCodeName == "Reizen");
            Phone.WaitUntil(() => Phone.ShownPage == add);

            Assert.Equal("Reizen", Text(add, "WorkCodeLabel"));
            Assert.True(Visible(add, "DistanceEntry"));
            Entry distance = Named<Entry>(add, "DistanceEntry");
            Type(distance, "12");
            // Each refused input leaves the entry at "12": decimals with a dot or a comma, an
            // inner space, and a minus sign are all rejected.
            foreach (string refused in new[] { "12.5", "12,5", "1 2", "-12" })
            {
                Type(distance, refused);
                Assert.Equal("12", Phone.Run(() => distance.Text));
            }
            Assert.Equal("12", Phone.Run(() => Hours(add).EnteredDistance));
        }

        [Fact]
        public void AndroidDateAndTimeFieldsShowTheirFormatsAndBringThePickedValues()
        {
            Page add = OpenAddHours("anna", "welkom01");
            // The Android renderer shows the date as dd-MM-yyyy and opens a dialog whose title is
            // the long Dutch form.
            var date = (OwnDatePickerRenderer)Phone.Run(() => Phone.RendererOf(Find<DatePicker>(add)));
            var nl = new CultureInfo("nl-NL");
            Assert.Equal(DateTime.Today.ToString("dd-MM-yyyy"), Phone.Run(() => date.Control.Text));

            Phone.Run(() => date.Control.PerformClick());
            var dateDialog = (DatePickerDialog)Phone.NextDialog();
            Assert.Equal(DateTime.Today.ToString("ddd dd MMMM yyyy", nl), dateDialog.Title);
            DateTime picked = DateTime.Today.AddDays(-2);
            // Android's DatePicker counts months from zero, so the .NET month is lowered by one.
            Phone.Run(() => dateDialog.DatePicker.UpdateDate(picked.Year, picked.Month - 1, picked.Day));
            Assert.Equal(picked.ToString("ddd dd MMMM yyyy", nl), dateDialog.Title);
            // Confirming the dialog must pass the picked date to the view model and to the field
            // text.
            Phone.Run(() => dateDialog.Tap(DialogButtonType.Positive));
            Assert.Equal(picked, Phone.Run(() => Hours(add).EnteredBookDate));
            Assert.Equal(picked.ToString("dd-MM-yyyy"), Phone.Run(() => date.Control.Text));

            var time = (TimePicker24HoursRenderer)Phone.Run(() => Phone.RendererOf(Find<TimePicker>(add)));
            Assert.Equal(Phone.Run(() => Hours(add).EnteredStartTime.ToString(@"hh\:mm")), Phone.Run(() => time.Control.Text));
            Phone.Run(() => time.Control.PerformClick());
            var timeDialog = (TimePickerDialog)Phone.NextDialog();
            // The time dialog must use the 24-hour view, and the picked 14:05 must reach both the
            // view model and the field text as hh:mm.
            Assert.True(timeDialog.TimePicker.Is24HourView);
            Phone.Run(() => timeDialog.UpdateTime(14, 5));
            Phone.Run(() => timeDialog.Tap(DialogButtonType.Positive));
            Assert.Equal(new TimeSpan(14, 5, 0), Phone.Run(() => Hours(add).EnteredStartTime));
            Assert.Equal("14:05", Phone.Run(() => time.Control.Text));
        }
    }
}
