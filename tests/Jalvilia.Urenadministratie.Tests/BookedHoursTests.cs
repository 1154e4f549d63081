/*
 * Covers the booked-hours list page. The tests check per-day groups for the last seven days with
 * totals against expected hours, deleting after a confirmation, searching an own period and
 * switching back, and editing a booking on the prefilled add page. They also check the alerts
 * shown when the web service goes away mid-session, and that toolbar navigation keeps the list's
 * Android renderer. DayHeading builds a day's heading text and Day finds that day's group in
 * BookedHoursPerDay by it, while RowButton finds a row's action button by its text. Every
 * expectation rests on the seeded bookings of each user.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Jalvilia.Urenadministratie.ViewModels;
using Jalvilia.Urenadministratie.ViewModels.Data;
using Jalvilia.Urenadministratie.ViewModels.DataView;
using Jalvilia.Urenadministratie.Views;
using Xamarin.Forms;
using Xunit;

namespace Jalvilia.Urenadministratie.Tests
{
    public class BookedHoursTests : AppTest
    {
        public BookedHoursTests(WebService service) : base(service) { }

        /// <summary>
        /// Builds the heading that a day's group uses: the Dutch weekday and date as "dddd
        /// dd-MM-yyyy", with the first letter upper-cased, so "dinsdag …" becomes "Dinsdag …".
        /// </summary>
        static string DayHeading(int daysAgo)
        {
            string day = DateTime.Today.AddDays(-daysAgo).ToString("dddd dd-MM-yyyy", new CultureInfo("nl-NL"));
            return char.ToUpper(day[0]) + day.Substring(1);
        }

        /// <summary>
        /// SingleOrDefault returns null when no group has that heading, which the own-period test
        /// uses to check that a day is left out. It throws if two groups share a heading.
        /// </summary>
        static BookedHoursHeaderViewModelGroup Day(Page page, int daysAgo) => Phone.Run(() =>
            ((BookedHoursViewModel)page.BindingContext).BookedHoursPerDay.Cast<BookedHoursHeaderViewModelGroup>()
                .SingleOrDefault(g => g.Date == DayHeading(daysAgo)));

        static Button RowButton(Page page, BookedHoursViewModelItem item, string text)
        {
            View row = Row(Find<ListView>(page), item);
            // Expects the row's last child to be a layout with exactly one button carrying the
            // given text; any other shape throws.
            return Phone.Run(() => ((Layout)((Layout<View>)row).Children.Last()).LogicalChildren.OfType<Button>().Single(b => b.Text == text));
        }

        [Fact]
        public void BookedHoursOfTheLastSevenDaysPerDayWithTotalsAgainstExpectedHours()
        {
            Page page = LogIn("bram", "welkom02");

            BookedHoursHeaderViewModelGroup threeDaysAgo = Day(page, 3);
            // The expected hours are indexed by DayOfWeek, where Sunday is 0: 8 hours Monday to
            // Thursday, 4 on Friday, 0 at the weekend. Bram booked 2.25 hours three days ago.
            double expected = new[] { 0, 8, 8, 8, 8, 4, 0 }[(int)DateTime.Today.AddDays(-3).DayOfWeek];
            Assert.Equal(string.Format("Dagtotaal: {0:0.00} uur (verwacht {1:0.00} uur)", 2.25, expected), threeDaysAgo.DailyTotalHours);
            // The total turns crimson when the expected hours exceed those booked, and is white
            // otherwise. For example, a Monday expects 8, which is more than 2.25, so it is
            // crimson; a Saturday expects 0, so it is white.
            Assert.Equal(expected > 2.25 ? Color.FromHex("CF0D2C") : Color.White, threeDaysAgo.DailyTotalHoursColor);
            BookedHoursViewModelItem ride = threeDaysAgo.Single(i => i.Description == "Rit naar klant");
            Assert.Equal("Van Dijk Transport", ride.ProjectTitle);
            Assert.Equal("Duur: 00:30 ", ride.TimeDuration);
            Assert.Equal("18 km afgelegd", ride.Distance);

            page = LogIn("anna", "welkom01");
            // Anna has exactly one booking two days ago; Single throws if there are more.
            BookedHoursViewModelItem visit = Day(page, 2).Single();
            Assert.Equal("Duur: 03:00 (Tijd: 09:00 uur - 12:00 uur)", visit.TimeDuration);
            Assert.Equal("42 km afgelegd", visit.Distance);
        }
    
        [Fact]
        public void DeleteAsksFirstThenRemovesTheBookingAndReloads()
        {
            Page page = LogIn("bram", "welkom02");
            Func<BookedHoursViewModelItem, bool> course = i => i.TimeDuration == "Duur: 06:30 ";
            BookedHoursViewModelItem booking = Booking(page, course);

            Tap(RowButton(page, booking, "Verwijderen"));
            // Answering "Nee" keeps the booking, so the button is tapped again and confirmed with
            // "Ja".
            Assert.Equal("Weet u zeker dat u deze urenboeking wilt verwijderen?", Answer("Verwijderen", "Nee").Message);
            Tap(RowButton(page, booking, "Verwijderen"));
            Answer("Verwijderen", "Ja");

            Assert.Equal("Urenregistratie is verwijderd.", Answer("Verwijderen", "OK").Message);
            // The reload drops the deleted booking, while the other booking, "Storing", must still
            // be listed.
            Phone.WaitUntil(() => Booking(page, course) == null);
            Assert.NotNull(Booking(page, "Storing"));
        }

        [Fact]
        public void OwnPeriodSearchesBetweenTheChosenDatesAndGoesBackToTheLastSevenDays()
        {
            Page page = LogIn("anna", "welkom01");
            Button searchType = Named<Button>(page, "SearchTypeButton");
            Grid userSearch = Named<Grid>(page, "UserSearchGrid");
            Tap(searchType);
            // Switching to an own period changes the button into the way back to the last seven
            // days.
            Assert.Equal("Laatste 7 dagen ophalen", Phone.Run(() => searchType.Text));

            DatePicker[] dates = Phone.Run(() => userSearch.Children.OfType<DatePicker>().ToArray());
            // The period runs from three days ago through yesterday. The result must therefore
            // have no group for today and must have one for yesterday.
            Phone.Run(() => { dates[0].Date = DateTime.Today.AddDays(-3); dates[1].Date = DateTime.Today.AddDays(-1); });
            Tap(Phone.Run(() => userSearch.Children.OfType<Button>().Single()));
            WaitForBookedHours();

            Assert.Equal($"Van {DateTime.Today.AddDays(-3):dd-MM-yyyy} t/m {DateTime.Today.AddDays(-1):dd-MM-yyyy}",
                Phone.Run(() => Named<Label>(page, "SearchBookedHoursLabel").Text));
            Assert.Null(Day(page, 0));
            Assert.NotNull(Day(page, 1));

            // Tapping again reloads the last seven days, hides the period grid and brings today
            // back.
            Tap(searchType);
            WaitForBookedHours();
            Assert.Equal("Laatste 7 dagen", Phone.Run(() => Named<Label>(page, "SearchBookedHoursLabel").Text));
            Assert.False(Phone.Run(() => userSearch.IsVisible));
            Assert.NotNull(Day(page, 0));
        }

        [Fact]
        public void EditOpensTheFilledInPageAndSavesTheChange()
        {
            Page page = LogIn("anna", "welkom01");
            Tap(RowButton(page, Booking(page, "Schetsen startpagina"), "Wijzigen"));

            var edit = WaitFor<AddHoursPage>();
            // The title changes to "Uren wijzigen" only after the booking has been loaded into the
            // page.
            Phone.WaitUntil(() => edit.Title == "Uren wijzigen");
            var hours = (AddHoursSelectionViewModel)Phone.Run(() => edit.BindingContext);
            Assert.Equal((new TimeSpan(8, 30, 0), new TimeSpan(12, 0, 0)), Phone.Run(() => (hours.EnteredStartTime, hours.EnteredStopTime)));
            Assert.Equal("Ontwerp startpagina", Phone.Run(() => Named<Label>(edit, "TaskProjectDetailsLabel").Text));
            Assert.Equal("Ontwikkeling", Phone.Run(() => Named<Label>(edit, "WorkCodeLabel").Text));
            Button save = Named<Button>(edit, "AddHoursButton");
            Assert.Equal("Wijzigen", Phone.Run(() => save.Text));

            Type(Find<Entry>(edit, e => e.Placeholder == "Omschrijving"), "Schetsen en overleg");
            Tap(save);

            Assert.Equal("Urenregistratie is gewijzigd.", Answer("Succes", "OK").Message);
            page = WaitForBookedHours();
            Phone.WaitUntil(() => Booking(page, "Schetsen en overleg") != null);
            // Only the description changed, so the 08:30–12:00 times and the 03:30 duration stay
            // the same.
            Assert.Equal("Duur: 03:30 (Tijd: 08:30 uur - 12:00 uur)", Booking(page, "Schetsen en overleg").TimeDuration);
        }

        [Fact]
        public void ServiceGoneMidSessionGivesAlertsOnEditAndChoosingAndTheAddPageStillOpens()
        {
            // A separate service is used so that it can be stopped mid-session. Every call after
            // the list loaded must then fail with its own alert instead of crashing.
            using var gone = new WebService();
            Page page = LogIn("anna", "welkom01", gone.Url);
            BookedHoursViewModelItem booking = Booking(page, "Schetsen startpagina");
            gone.Dispose();

            Tap(RowButton(page, booking, "Wijzigen"));
            // The edit fails with an alert, yet an add page is still shown, and choosing a task or
            // a project fails with its own alert.
            Answer("Uren toevoegen niet gestart", "OK");
            ChooseType<TaskSelectionPage>(WaitFor<AddHoursPage>(), "Taak");
            Answer("Taken ophalen mislukt", "OK");
            Phone.PressBack();
            ChooseType<ProjectSelectionPage>(WaitFor<AddHoursPage>(), "Eigen");
            Answer("Projecten ophalen mislukt", "OK");
            Phone.PressBack();
            WaitFor<AddHoursPage>();
            TapToolbar("Urenboekingen");
            Answer("Uren ophalen mislukt", "OK");

            Page add = OpenAddHours();
            Assert.Equal("Uren toevoegen", Phone.Run(() => add.Title));
        }

        [Fact]
        public void ToolbarSwitchesPagesAndTheListRendererBindsItsListOnce()
        {
            Page page = LogIn("anna", "welkom01");
            ListView list = Find<ListView>(page);
            var renderer = Phone.Run(() => Phone.RendererOf(list));
            // The list must be drawn by FixedListViewRenderer. After the round trip through the
            // add page, the same renderer and native control must still be in place, so the list
            // is bound only once.
            Assert.IsType<Droid.View.Controls.FixedListViewRenderer>(renderer);
            var nativeList = Phone.Run(() => ((Droid.View.Controls.FixedListViewRenderer)renderer).Control);
            Assert.NotNull(nativeList);

            TapToolbar("Toevoegen");
            Page add = WaitFor<AddHoursPage>();
            // On the add page the toolbar offers the way back to the bookings and logging out.
            Assert.Equal(new[] { "Urenboekingen", "Uitloggen" }, Phone.Run(() => add.ToolbarItems.Select(t => t.Text)));
            TapToolbar("Urenboekingen");

            Assert.Same(page, WaitForBookedHours());
            Assert.Same(renderer, Phone.Run(() => Phone.RendererOf(list)));
            Assert.Same(nativeList, Phone.Run(() => ((Droid.View.Controls.FixedListViewRenderer)renderer).Control));
        }
    }
}
