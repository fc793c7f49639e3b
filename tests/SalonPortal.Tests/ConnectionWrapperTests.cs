/*
 * Calls ConnectionWrapper directly against the test server, outside any page flow, to check how it
 * turns failures into results and alerts. GetData gives null with one alert per error status.
 * PostData gives false, true or the raw answer text, depending on the overload and on whether a
 * result is asked for.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

namespace SalonPortal.Tests
{
    public class ConnectionWrapperTests
    {
        private const string Url = "https://api.salonservice.example/";

        [Fact]
        public async Task EachErrorStatusGivesItsAlert()
        {
            App app = await Salon.Start();
            // The URLs carry the "[token]" placeholder, and the token is set to the test serial
            // before any call.
            ConnectionWrapper.Token = Salon.Serial;
            // A page with IsPlatformEnabled shows alerts at once; Xamarin.Forms queues
            // DisplayAlert on a page that lacks it.
            var page = await Salon.On(() => new ContentPage { IsPlatformEnabled = true });
            var cases = new[]
            {
                (url: "customer/[token]/Search?name=xyz", alert: "Voor de gemaakte keuze zijn geen opties beschikbaar"),
                (url: "customer/[token]/Unknown", alert: "er is niets gevonden"),
                (url: "appointment/[token]/FetchAppointments", alert: "er is momenteel geen toegang"),
            };
            foreach (var (url, alert) in cases)
            {
                int since = Salon.Phone.Lines.Count;
                // Salon.On hands back the call's task from the loop, hence the double await.
                Assert.Null(await await Salon.On(() => ConnectionWrapper.GetData(page, Url + url)));
                Assert.True(Salon.Alerted(alert, since));
            }

            int before = Salon.Phone.Lines.Count;
            // Changing only the application's authentication resource makes the next call fail
            // with the credentials alert.
            await Salon.On(() => app.Resources["authentication"] = "USERNAME:WRONG");
            Assert.Null(await await Salon.On(() => ConnectionWrapper.GetData(page, Url + "appointment/[token]/FetchTreatments?allTreatments=true")));
            Assert.True(Salon.Alerted("De combinatie van gebruikersnaam en wachtwoord is onjuist.", before));
        }

        [Fact]
        public async Task PostDataIsFalseOnAnErrorResultAndPostsWithoutContent()
        {
            await Salon.Start();
            ConnectionWrapper.Token = Salon.Serial;
            var page = await Salon.On(() => new ContentPage { IsPlatformEnabled = true });
            int since = Salon.Phone.Lines.Count;

            // With the result asked for, an error result gives false and raises no alert.
            Assert.False(await await Salon.On(() => ConnectionWrapper.PostData(page, Url + "appointment/[token]/CreateAppointment?treatments=", null, true)));
            Assert.False(Salon.Alerted("", since));

            // Without content the text overload still posts; a plain 200 is a success when no result is asked.
            Assert.Contains("\"IsError\":true", await await Salon.On(() => ConnectionWrapper.PostData(page, Url + "appointment/[token]/CreateAppointment?treatments=")));
            Assert.True(await await Salon.On(() => ConnectionWrapper.PostData(page, Url + "employee/[token]/Login", "{\"Username\":\"ANNA\",\"Password\":\"Knip2026!\"}", false)));
        }
    }
}
