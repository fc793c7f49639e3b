using System.Linq;
using System.Threading.Tasks;
using SalonPortal.Pages;
using Xamarin.Forms;
using Xunit;

namespace SalonPortal.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task StartShowsMainPageThenLoginPopupWithConfigAndLightTheme()
        {
            int since = Salon.Phone.Lines.Count;
            App app = await Salon.Start();
            await Salon.Top<LoginPopupPage>();

            var shown = Salon.Phone.Lines.Skip(since).ToList();
            Assert.Equal(new[] { "== Agenda", "== LoginPopupPage", "   [Serienummer (0000000)]", "   [Code medewerker]", "   [Wachtwoord]", "   (Login)" }, shown);
            Assert.Equal("0000000", app.Resources["token"]);
            Assert.Equal(App.Theme.Light, App.AppTheme);
            Assert.Equal(Color.FromHex("#FFFFFF"), app.Resources["BackgroundColor"]);
            Assert.IsType<MainPage>(((NavigationPage)app.MainPage).CurrentPage);
        }
    }
}
