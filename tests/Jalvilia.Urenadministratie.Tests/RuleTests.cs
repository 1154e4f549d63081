/*
 * Checks the hours manager's rules against the running service and against a small local ASP.NET
 * Core server whose answer each test sets. It also checks the default work code rule and the look
 * of the selection types on the add page. The manager tests create HoursRegistrationManager
 * directly, without going through the UI.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Jalvilia.Urenadministratie.Manager;
using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ViewModels;
using Jalvilia.Urenadministratie.ViewModels.Data;
using Jalvilia.Urenadministratie.ViewModels.DataView;
using Jalvilia.Urenadministratie.Views;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Xamarin.Forms;
using Xunit;

namespace Jalvilia.Urenadministratie.Tests
{
    public class RuleTests : AppTest
    {
        public RuleTests(WebService service) : base(service) { }

        [Fact]
        public async Task ServiceErrorsTellFailedLoginFromOtherErrors()
        {
            var manager = new HoursRegistrationManager(true);
            BaseResult refused = await manager.Login(Service.Url, "anna", "fout", true);
            // A wrong password sets both Failed and LoginFailed and leaves the manager logged out.
            Assert.True(refused.Failed && refused.LoginFailed);
            Assert.False(manager.IsLoggedIn());

            Assert.False((await manager.Login(Service.Url, "anna", "welkom01", true)).Failed);
            BaseResult notFound = await manager.DeleteHours("999");
            Assert.True(notFound.Failed);
            // An unknown id fails without LoginFailed, which is how a service error is told apart
            // from a refused login.
            Assert.False(notFound.LoginFailed);
            Assert.Equal("Urenregistratie niet gevonden.", notFound.Message);

            manager.Logout();
            BaseResult loggedOut = await manager.GetTasks(System.DateTime.Today);
            // After Logout, a call fails as a failed login.
            Assert.True(loggedOut.Failed && loggedOut.LoginFailed);
        }

        [Fact]
        public async Task ServiceUrlIsAlwaysCalledOverHttps()
        {
            string hostAndPort = Service.Url.Substring("https://".Length);
            foreach (string url in new[] { "http://" + hostAndPort, hostAndPort })
                Assert.False((await new HoursRegistrationManager(true).Login(url, "anna", "welkom01", true)).Failed);
        }

        [Fact]
        public async Task AnswersThatDontParseFailWithTheirMessage()
        {
            string answer = null;
            string url = $"https://localhost:{WebService.FreePort()}/";
            WebApplication server = WebApplication.Create(new[] { "--urls", url });
            // The catch-all route answers every POST path. The lambda reads answer on each
            // request, so changing answer between calls changes the reply.
            server.MapPost("/{**path}", () => Results.Text(answer, "application/json"));
            await server.StartAsync();
            try
            {
                // A body that is not JSON gives the JSON parse error. The next answer is valid
                // JSON that does not fit the expected result, which gives the other message.
                answer = "<html>Onderhoud</html>";
                Assert.StartsWith("Een fout trad op bij het parsen van JSON data:", (await new HoursRegistrationManager(true).Login(url, "anna", "welkom01", true)).Message);
                answer = @"{""timestamp"":"""",""totalNumberOfRecords"":1}";
                Assert.StartsWith("Resultaat van web service parsen is mislukt:", (await new HoursRegistrationManager(true).Login(url, "anna", "welkom01", true)).Message);
            }
            finally
            {
                // The server is stopped in finally, so a failed assert does not leave it running.
                await server.StopAsync();
            }
        }

        [Fact]
        public void DefaultWorkCodeIsTheFlaggedOneElseTheFirst()
        {
            var first = new WorkCodeItem { WorkCodeName = "Ontwikkeling" };
            var flagged = new WorkCodeItem { WorkCodeName = "Reizen", IsDefaultWorkCode = true };
            var item = new ProjectsViewModelItem();
            // With no work codes the default is null. One unflagged code becomes the default. A
            // flagged code added later takes over from the first.
            Assert.Null(item.GetDefaultWorkCode());
            item.WorkCodes.Add(first);
            Assert.Same(first, item.GetDefaultWorkCode());
            item.WorkCodes.Add(flagged);
            Assert.Same(flagged, item.GetDefaultWorkCode());
        }

        [Fact]
        public void SelectionTypesShowTheirLabelsAndHighlightTheChosenOne()
        {
            Page add = OpenAddHours("anna", "welkom01");
            ListView types = Find<ListView>(add);
            Assert.Equal(new[] { "► Taak", "Projecttype", "► Eigen projecten", "► Alle klantprojecten", "► Intern", "► Beheer", "► Direct op klant" },
                Items<SelectionTypeViewModelItem>(types).Select(t => t.SelectionTypeLabel));

            Page projects = ChooseType<ProjectSelectionPage>(add, "Beheer");
            Pick<ProjectsViewModelItem>(Find<ListView>(projects), p => p.ProjectName == "Beheer servers");
            // Picking a project brings the add page back. The wait is for that page before its
            // types are read again.
            Phone.WaitUntil(() => Phone.ShownPage == add);

            // After the choice, the chosen type has its own colour, the "Projecttype" row has
            // Color.Default, and the rest are gray. No row stays selected.
            Assert.Equal(new[] { Color.Gray, Color.Default, Color.Gray, Color.Gray, Color.Gray, Color.FromHex("CF0D2C"), Color.Gray },
                Items<SelectionTypeViewModelItem>(types).Select(t => t.SelectionTypeColor));
            Assert.Null(Phone.Run(() => types.SelectedItem));
        }
    }
}
