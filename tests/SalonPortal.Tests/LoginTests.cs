/*
 * Tests the login popup and the saved login. A good login closes the popup, shows the three-column
 * agenda and stores serial, username and password. A bad one keeps the popup and alerts. A later
 * start with the same data folder skips the popup, and logging out forgets the login.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SalonPortal.Pages;
using Xamarin.Forms;
using Xunit;

namespace SalonPortal.Tests
{
    public class LoginTests
    {
        internal static StackLayout Agenda(MainPage page) => page.FindByName<StackLayout>("layoutAgenda");

        /// <summary>
        /// Logs in through the popup on a new start and waits for the agenda.
        /// </summary>
        internal static async Task<MainPage> LoggedIn(string data = null)
        {
            await Salon.Start(data);
            await Salon.LogInThroughPopup(Salon.Serial, "ANNA", "Knip2026!");
            var page = await Salon.Top<MainPage>();
            // The test data has three employees, so three columns mean that the agenda has loaded.
            await Salon.Until(() => Agenda(page).Children.Count == 3);
            return page;
        }

        [Fact]
        public async Task LoginClosesPopupShowsAgendaAndSavesLogin()
        {
            MainPage page = await LoggedIn();

            Assert.Contains("(S) Anna", await Salon.On(() => Headless.Phone.Texts(page).ToList()));
            // The saved login is read back through the popup's own fetch, keyed by SerialNumber,
            // Username and Password.
            var login = await LoginPopupPage.FetchExistingLogin();
            Assert.Equal(new[] { Salon.Serial, "ANNA", "Knip2026!" }, new[] { login["SerialNumber"], login["Username"], login["Password"] });
        }

        [Fact]
        public async Task LoginErrorsAlertAndKeepThePopup()
        {
            await Salon.Start();
            // A six-digit serial breaks the seven-digit rule; a wrong password and an unknown
            // serial each bring their own alert.
            var cases = new[]
            {
                (serial: "123456", password: "Knip2026!", alert: "het licentienummer is een 7 cijferig getal"),
                (serial: Salon.Serial, password: "fout", alert: "De combinatie van gebruikersnaam en wachtwoord is onjuist."),
                (serial: "7654321", password: "Knip2026!", alert: "verbinding met een onjuiste salon"),
            };
            foreach (var (serial, password, alert) in cases)
            {
                int since = Salon.Phone.Lines.Count;
                await Salon.LogInThroughPopup(serial, "ANNA", password);
                await Salon.Until(() => Salon.Alerted(alert, since));
                Assert.IsType<LoginPopupPage>(Salon.Phone.Top);
            }

            // The server variable is process-wide, so the finally block restores Salon.Server for
            // the tests that follow.
            Environment.SetEnvironmentVariable("SALONPORTAL_SERVER", "http://127.0.0.1:9");
            try
            {
                int since = Salon.Phone.Lines.Count;
                await Salon.LogInThroughPopup(Salon.Serial, "ANNA", "Knip2026!");
                await Salon.Until(() => Salon.Alerted("Er is een verbindingsfout opgetreden.", since));
                Assert.IsType<LoginPopupPage>(Salon.Phone.Top);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SALONPORTAL_SERVER", Salon.Server);
            }
            // None of the failed attempts may leave a saved login behind.
            Assert.Null(await LoginPopupPage.FetchExistingLogin());
        }

        [Fact]
        public async Task NextStartLogsInByItselfFromTheSavedLogin()
        {
            // A data folder of its own keeps this saved login apart from other tests and carries
            // it into the second start.
            string data = Salon.NewDataFolder();
            await LoggedIn(data);

            int since = Salon.Phone.Lines.Count;
            await Salon.Start(data);
            var page = await Salon.Top<MainPage>();
            await Salon.Until(() => Agenda(page).Children.Count == 3);

            // The device prints each page as it appears, so no popup line since the restart means
            // the app logged in by itself.
            Assert.DoesNotContain("== LoginPopupPage", Salon.Phone.Lines.Skip(since));
        }

        [Fact]
        public async Task LogoutForgetsTheLoginClearsTheAgendaAndShowsThePopup()
        {
            MainPage page = await LoggedIn();

            // The logout toolbar item is found by its text and activated as a tap would do.
            await Salon.On(() => ((IMenuItemController)page.ToolbarItems.Single(item => item.Text == "Uitloggen")).Activate());

            await Salon.Top<LoginPopupPage>();
            Assert.Empty(Agenda(page).Children);
            Assert.Null(await LoginPopupPage.FetchExistingLogin());
        }
    }
}
