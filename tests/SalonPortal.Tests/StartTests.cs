using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SalonPortal.Pages;
using Xamarin.Auth;
using Xamarin.Forms;
using Xunit;

namespace SalonPortal.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task StartShowsMainPageThenLoginPopupWithConfigAndLightTheme()
        {
            // Phone.Lines keeps growing across tests on the shared phone, so only lines added
            // after this count are compared.
            int since = Salon.Phone.Lines.Count;
            App app = await Salon.Start();
            // Waits for the popup, up to Salon.Until's 20 seconds, so its lines are shown before
            // the snapshot is taken.
            await Salon.Top<LoginPopupPage>();

            var shown = Salon.Phone.Lines.Skip(since).ToList();
            Assert.Equal(new[] { "== Agenda", "== LoginPopupPage", "   [Serienummer (0000000)]", "   [Code medewerker]", "   [Wachtwoord]", "   (Login)" }, shown);
            Assert.Equal("0000000", app.Resources["token"]);
            Assert.Equal(App.Theme.Light, App.AppTheme);
            Assert.Equal(Color.FromHex("#FFFFFF"), app.Resources["BackgroundColor"]);
            Assert.IsType<MainPage>(((NavigationPage)app.MainPage).CurrentPage);
        }
    
        /// <summary>
        /// Puts the serial and password in the account's properties, the shape used both in the old
        /// file and in secure storage here.
        /// </summary>
        private static Account Login(string code, string password) =>
            new Account { Username = code, Properties = { ["SerialNumber"] = Salon.Serial, ["Password"] = password } };

        [Fact]
        public async Task StartMovesOldStoreAccountsThatAreNotStoredYetIntoSecureStorage()
        {
            string data = Salon.NewDataFolder();
            var old = new Dictionary<string, List<Account>> { [App.AppName] = new List<Account> { Login("ANNA", "Knip2026!"), Login("BRAM", "oud") } };
            File.WriteAllText(Path.Combine(data, "accounts.json"), JsonConvert.SerializeObject(old));
            // Set here so that the SaveAsync call below already runs with this data folder in the
            // environment.
            Environment.SetEnvironmentVariable("SALONPORTAL_DATA", data);
            await SecureStorageAccountStore.SaveAsync(Login("BRAM", "Fohn2026!"), App.AppName);

            await Salon.Start(data);

            var stored = await SecureStorageAccountStore.FindAccountsForServiceAsync(App.AppName);
            // BRAM was already in secure storage, so it comes first and keeps its newer password
            // rather than "oud"; only ANNA is moved in.
            Assert.Equal(new[] { "BRAM:Fohn2026!", "ANNA:Knip2026!" }, stored.Select(a => a.Username + ":" + a.Properties["Password"]));
        }

        [Fact]
        public async Task DarkSystemThemeGivesTheDarkTheme()
        {
            // This variable is process-wide, so the finally block clears it to keep it from
            // reaching later tests.
            Environment.SetEnvironmentVariable("SALONPORTAL_THEME", "Dark");
            try
            {
                App app = await Salon.Start();

                Assert.Equal(App.Theme.Dark, App.AppTheme);
                Assert.Equal(Color.FromHex("#121212"), app.Resources["BackgroundColor"]);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SALONPORTAL_THEME", null);
            }
        }
    }
}
