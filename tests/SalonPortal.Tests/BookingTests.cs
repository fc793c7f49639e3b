/*
 * Drives the booking flow on the app's loop. A tap on a free slot in Chantal's schedule opens the
 * AppointmentPage. Focusing its entries opens the customer or treatment search, and a pick returns
 * to the booking page. The create button then posts the booking. Each test waits for the alert in
 * the device's output, then polls Chantal's schedule until the booking shows there.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SalonPortal.Components;
using SalonPortal.Pages;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;
using Xunit;

namespace SalonPortal.Tests
{
    /// <summary>
    /// Bookings go to Chantal, who has no work times, so the other employees' agenda stays as the data gives it.
    /// </summary>
    public class BookingTests
    {
        private static async Task<AppointmentPage> TapFreeSlot(MainPage main, DateTime at)
        {
            // The stub schedule finds no appointment at a free time, so the page opens for a new
            // booking at the tapped time.
            await Salon.On(() => AgendaTests.Schedule(main, "Chantal").SendCellTapped(at));
            return await Salon.Top<AppointmentPage>();
        }

        private static async Task<T> OpenSearch<T>(string entry) where T : Page
        {
            // Each search test starts from a fresh login at 17:00; Chantal's column holds no
            // appointments in the test data.
            AppointmentPage page = await TapFreeSlot(await LoginTests.LoggedIn(), DateTime.Today.AddHours(17));
            await Focus(page, entry);
            return await Salon.Top<T>();
        }

        /// <summary>
        /// Focusing a customer or treatment entry is what opens its search page; the tests never
        /// type into these entries.
        /// </summary>
        private static Task Focus(Page page, string entry) => Salon.On(() => page.FindByName<CustomEntry>(entry).Focus());

        private static Task Click(Page page) => Salon.On(() => Salon.Click(page.FindByName<Button>("buttonCreate")));

        private static async Task<ListView> Results(Page search)
        {
            // Results come from an asynchronous request, so the list is polled until its
            // ItemsSource is set instead of being read at once.
            var list = search.FindByName<ListView>("searchResults");
            await Salon.Until(() => list.ItemsSource != null);
            return list;
        }

        private static async Task PickCustomer(AppointmentPage page, string search)
        {
            var searchPage = await Salon.Top<CustomerSearchPage>();
            await Salon.On(() => searchPage.FindByName<SearchBar>("searchCustomer").Text = search);
            var list = await Results(searchPage);
            // Single requires the search text to find exactly one customer, and the test fails
            // otherwise; selecting that customer returns to the booking page.
            await Salon.On(() => list.SelectedItem = list.ItemsSource.Cast<Customer>().Single());
            await Salon.Top<AppointmentPage>();
        }

        private static async Task PickTreatment(AppointmentPage page, string entry, string description)
        {
            await Focus(page, entry);
            var list = await Results(await Salon.Top<TreatmentSearchPage>());
            // Treatments are chosen by description from the list the search page shows.
            await Salon.On(() => list.SelectedItem = list.ItemsSource.Cast<Treatment>().Single(t => t.Description == description));
            await Salon.Top<AppointmentPage>();
        }

        private static async Task<CustomAppointmentTreatment[]> Booked(MainPage main, string customer)
        {
            await Salon.Top<MainPage>();
            CustomAppointmentTreatment[] booked = null;
            // The agenda fills again after the booking page closes, so the schedule is polled;
            // booked keeps the match assigned inside the lambda.
            await Salon.Until(() => (booked = AgendaTests.Schedule(main, "Chantal").DataSource.OfType<CustomAppointmentTreatment>()
                .Where(t => t.CustomerFullName == customer).ToArray()).Length > 0);
            return booked;
        }

        [Fact]
        public async Task BookingForAFoundCustomerShowsOnTheAgenda()
        {
            MainPage main = await LoginTests.LoggedIn();
            AppointmentPage page = await TapFreeSlot(main, DateTime.Today.AddHours(15).AddMinutes(2));

            await Focus(page, "entryCustomer");
            await PickCustomer(page, "dijk");
            Assert.Equal("Jan van Dijk", page.FindByName<CustomEntry>("entryCustomer").Text);

            // Closing the treatment search without a pick starts the treatments over.
            await PickTreatment(page, "entryTreatment1", "Knippen heren");
            await Focus(page, "entryTreatment2");
            var treatmentSearch = await Salon.Top<TreatmentSearchPage>();
            await Salon.On(() => treatmentSearch.Navigation.PopAsync());
            await Salon.Top<AppointmentPage>();

            var resized = false;
            // The handler is attached before the picks so that the size update which brings up the
            // third treatment row is not missed.
            page.FindByName<CustomEntry>("entryTreatment3").ForceUpdateSizeRequested += (sender, e) => resized = true;
            await PickTreatment(page, "entryTreatment1", "Knippen dames");
            await PickTreatment(page, "entryTreatment2", "Föhnen");
            Assert.True(page.FindByName<CustomEntry>("entryTreatment3").IsVisible);
            await Salon.Until(() => resized);
            // The end label counts from the tapped 15:02: 45 minutes of Knippen dames plus 15 of
            // Föhnen give 16:02, while the stored booking below starts at 15:00.
            Assert.Equal("16:02", page.FindByName<Label>("labelTimeUntill").Text);

            // Only output lines after this count are searched, so alerts from earlier steps cannot
            // satisfy the wait.
            int since = Salon.Phone.Lines.Count;
            await Click(page);
            await Salon.Until(() => Salon.Alerted("Afspraak gemaakt.", since));

            var booked = await Booked(main, "Jan van Dijk");
            DateTime today = DateTime.Today;
            // Knippen heren, picked before the reset, is gone; the two treatments run back to back
            // in the order they were picked.
            Assert.Equal(new[] { (today.AddHours(15), today.AddHours(15.75), "Knippen dames"), (today.AddHours(15.75), today.AddHours(16), "Föhnen") },
                booked.Select(t => (t.StartTime, t.EndTime, t.Subject)));

            // The agenda reuses the booking page: a second booking starts with empty treatment rows.
            page = await TapFreeSlot(main, today.AddHours(17));
            await PickTreatment(page, "entryTreatment1", "Knippen heren");
            Assert.Null(page.FindByName<CustomEntry>("entryTreatment2").Text);
        }

        [Fact]
        public async Task BookingForAWalkInShowsOnTheAgenda()
        {
            MainPage main = await LoginTests.LoggedIn();
            AppointmentPage page = await TapFreeSlot(main, DateTime.Today.AddHours(11));

            // All walk-in fields are set in one turn of the loop; the ampersands in the name and
            // remark must come back unchanged on the agenda.
            await Salon.On(() =>
            {
                page.FindByName<Switch>("switchPassby").IsToggled = true;
                page.FindByName<CustomEntry>("entryPassbyName").Text = "Lisa & Bram de Boer";
                page.FindByName<CustomEntry>("entryPassbyTelephone").Text = "0611111111";
                page.FindByName<Editor>("entryRemark").Text = "Graag kort & strak";
                ((IButtonController)page.FindByName<Button>("buttonPassbyMale")).SendPressed();
            });
            // A fifth pick starts the treatments over.
            foreach (var (entry, description) in new[] { ("1", "Knippen dames"), ("2", "Föhnen"), ("3", "Permanent"), ("4", "Kleuren"), ("4", "Föhnen") })
                await PickTreatment(page, "entryTreatment" + entry, description);
            // After the reset only this pick remains, so a single 30-minute Knippen heren is
            // booked.
            await PickTreatment(page, "entryTreatment1", "Knippen heren");
            int since = Salon.Phone.Lines.Count;
            await Click(page);
            await Salon.Until(() => Salon.Alerted("Afspraak gemaakt.", since));

            var booked = (await Booked(main, "Lisa & Bram de Boer")).Single();
            Assert.Equal((DateTime.Today.AddHours(11), DateTime.Today.AddHours(11.5), "Knippen heren", 'M'),
                (booked.StartTime, booked.EndTime, booked.Subject, booked.IndicatorGender));
            // The agenda's remark ends with the typed remark on its own line; the text before it
            // is left unchecked.
            Assert.EndsWith(Environment.NewLine + "Graag kort & strak", booked.Remark);
        }

        [Fact]
        public async Task ConfirmingWithFieldsMissingAlertsAndBooksNothing()
        {
            MainPage main = await LoginTests.LoggedIn();
            DateTime at = DateTime.Today.AddHours(16.5);
            AppointmentPage page = await TapFreeSlot(main, at);
            int since = Salon.Phone.Lines.Count;

            // Each missing field has its own alert, met in this order: walk-in name, walk-in
            // telephone, then customer and treatment once the switch is off.
            await Salon.On(() => page.FindByName<Switch>("switchPassby").IsToggled = true);
            await Click(page);
            await Salon.Until(() => Salon.Alerted("Voer de naam van de passant in.", since));
            await Salon.On(() => page.FindByName<CustomEntry>("entryPassbyName").Text = "Lisa de Boer");
            await Click(page);
            await Salon.Until(() => Salon.Alerted("Voer het telefoon nummer van de passant in.", since));

            // The code focuses the first missing field, so a missing customer opens the customer search.
            await Salon.On(() => page.FindByName<Switch>("switchPassby").IsToggled = false);
            await Click(page);
            await Salon.Until(() => Salon.Alerted("Kies eerst een klant of voer in als passant.", since));
            // The customer search is already open from the failed confirm, so PickCustomer only
            // types and picks.
            await PickCustomer(page, "vries");
            await Click(page);
            await Salon.Until(() => Salon.Alerted("Kies eerst een behandeling.", since));
            // A missing treatment likewise opens the treatment search, which is closed without a
            // pick before the booking page is left.
            var treatmentSearch = await Salon.Top<TreatmentSearchPage>();

            await Salon.On(() => treatmentSearch.Navigation.PopAsync());
            await Salon.Top<AppointmentPage>();
            await Salon.On(() => page.Navigation.PopAsync());
            await Salon.Top<MainPage>();
            // Back on MainPage, the test waits for Chantal's schedule before checking that nothing
            // was booked at 16:30.
            await Salon.Until(() => AgendaTests.Schedule(main, "Chantal") != null);
            Assert.DoesNotContain(AgendaTests.Schedule(main, "Chantal").DataSource.OfType<ScheduleAppointment>(), t => t.StartTime == at);
            // The success alert "Afspraak gemaakt." seen in the other tests must not have
            // appeared.
            Assert.False(Salon.Alerted("Afspraak", since));
        }

        [Fact]
        public async Task CustomerSearchFindsByPartOfTheName()
        {
            var search = await OpenSearch<CustomerSearchPage>("entryCustomer");
            var bar = search.FindByName<SearchBar>("searchCustomer");

            // Matching ignores case and takes part of the name: VAN finds Jan van Dijk, shown last
            // name first with a trailing space, as in SearchName.
            await Salon.On(() => bar.Text = "VAN");
            var list = await Results(search);
            Assert.Contains("Dijk, Jan van ", await Salon.On(() => Headless.Phone.Texts(list).ToList()));
            await Salon.On(() => bar.Text = "jansen");
            await Salon.Until(() => list.ItemsSource?.Cast<Customer>().Single().SearchName == "Jansen, J. ");

            // The answer to a text typed before does not replace the current search.
            await Salon.On(() => { bar.Text = "dijk"; bar.Text = ""; });
            // The fixed wait gives the answer for dijk time to arrive; the list must stay empty
            // because the search text is now empty.
            await Task.Delay(500);
            Assert.Null(list.ItemsSource);

            int since = Salon.Phone.Lines.Count;
            // A name with no match leaves the list empty and shows no alert, although a direct
            // GetData call for that search in ConnectionWrapperTests does alert.
            await Salon.On(() => bar.Text = "xyz");
            await Task.Delay(500);
            Assert.Null(list.ItemsSource);
            Assert.False(Salon.Alerted("", since));
        }

        [Fact]
        public async Task TreatmentSearchFiltersAndKeepsTheWholeListWithoutAMatch()
        {
            var search = await OpenSearch<TreatmentSearchPage>("entryTreatment1");
            var list = await Results(search);
            var bar = search.FindByName<SearchBar>("searchTreatment");

            // Shown runs on the loop through Salon.On, so ItemsSource is read on the same loop
            // where the page sets it.
            string[] Shown() => list.ItemsSource.Cast<Treatment>().Select(t => t.Description).ToArray();
            Assert.Equal(6, (await Salon.On(Shown)).Length);
            // KNIP matches regardless of case, and the two matches keep the list's order.
            await Salon.On(() => bar.Text = "KNIP");
            Assert.Equal(new[] { "Knippen dames", "Knippen heren" }, await Salon.On(Shown));
            // With no match the page falls back to all six treatments instead of an empty list.
            await Salon.On(() => bar.Text = "xyz");
            Assert.Equal(6, (await Salon.On(Shown)).Length);
        }
    }
}
