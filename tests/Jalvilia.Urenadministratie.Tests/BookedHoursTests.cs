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

        static string DayHeading(int daysAgo)
        {
            string day = DateTime.Today.AddDays(-daysAgo).ToString("dddd dd-MM-yyyy", new CultureInfo("nl-NL"));
            return char.ToUpper(day[0]) + day.Substring(1);
        }

        static BookedHoursHeaderViewModelGroup Day(Page page, int daysAgo) => Phone.Run(() =>
            ((BookedHoursViewModel)page.BindingContext).BookedHoursPerDay.Cast<BookedHoursHeaderViewModelGroup>()
                .SingleOrDefault(g => g.Date == DayHeading(daysAgo)));

        static BookedHoursViewModelItem Booking(Page page, string description) => Phone.Run(() =>
            ((BookedHoursViewModel)page.BindingContext).BookedHoursPerDay.SelectMany(g => g).SingleOrDefault(i => i.Description == description));

        static Button RowButton(Page page, BookedHoursViewModelItem item, string text)
        {
            View row = Row(Find<ListView>(page), item);
            return Phone.Run(() => ((Layout)((Layout<View>)row).Children.Last()).LogicalChildren.OfType<Button>().Single(b => b.Text == text));
        }

        [Fact]
        public void BookedHoursOfTheLastSevenDaysPerDayWithTotalsAgainstExpectedHours()
        {
            Page page = LogIn("bram", "welkom02");

            BookedHoursHeaderViewModelGroup threeDaysAgo = Day(page, 3);
            double expected = new[] { 0, 8, 8, 8, 8, 4, 0 }[(int)DateTime.Today.AddDays(-3).DayOfWeek];
            Assert.Equal(string.Format("Dagtotaal: {0:0.00} uur (verwacht {1:0.00} uur)", 2.25, expected), threeDaysAgo.DailyTotalHours);
            Assert.Equal(expected > 2.25 ? Color.FromHex("CF0D2C") : Color.White, threeDaysAgo.DailyTotalHoursColor);
            BookedHoursViewModelItem ride = threeDaysAgo.Single(i => i.Description == "Rit naar klant");
            Assert.Equal("Van Dijk Transport", ride.ProjectTitle);
            Assert.Equal("Duur: 00:30 ", ride.TimeDuration);
            Assert.Equal("18 km afgelegd", ride.Distance);

            page = LogIn("anna", "welkom01");
            BookedHoursViewModelItem visit = Day(page, 2).Single();
            Assert.Equal("Duur: 03:00 (Tijd: 09:00 uur - 12:00 uur)", visit.TimeDuration);
            Assert.Equal("42 km afgelegd", visit.Distance);
        }
    
        [Fact]
        public void DeleteAsksFirstThenRemovesTheBookingAndReloads()
        {
            Page page = LogIn("bram", "welkom02");
            BookedHoursViewModelItem ride = Booking(page, "Rit naar klant");

            Tap(RowButton(page, ride, "Verwijderen"));
            Assert.Equal("Weet u zeker dat u deze urenboeking wilt verwijderen?", Answer("Verwijderen", "Nee").Message);
            Tap(RowButton(page, ride, "Verwijderen"));
            Answer("Verwijderen", "Ja");

            Assert.Equal("Urenregistratie is verwijderd.", Answer("Verwijderen", "OK").Message);
            Phone.WaitUntil(() => Booking(page, "Rit naar klant") == null);
            Assert.NotNull(Booking(page, "Storing"));
        }
    }
}
