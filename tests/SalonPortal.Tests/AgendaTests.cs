/*
 * Checks the agenda that the app builds after login against the test data. Each employee gets a
 * column with a header, an occupancy percentage coloured by band, and an SfSchedule whose data
 * source holds that employee's treatments and breaks. The stub schedule turns each appointment
 * into a child view through the app's template selector, so both views and data can be read.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SalonPortal.Pages;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;
using Xunit;

namespace SalonPortal.Tests
{
    public class AgendaTests
    {
        /// <summary>
        /// Each agenda column is a StackLayout whose second child is the schedule; Single fails
        /// when no column, or more than one, has an employee with that first name.
        /// </summary>
        internal static SfSchedule Schedule(MainPage page, string firstName) =>
            LoginTests.Agenda(page).Children.Select(column => (SfSchedule)((StackLayout)column).Children[1])
                .Single(schedule => ((ScheduleAppointmentEmployeeCollection)schedule.DataSource).Employee.FirstName == firstName);

        [Fact]
        public async Task AgendaShowsEachEmployeeWithAppointmentsBreaksWorkHoursAndOccupancy()
        {
            MainPage page = await LoginTests.LoggedIn();
            DateTime today = DateTime.Today;

            // Texts are read on the app's loop through Salon.On; the first text of a column is its
            // header and the second its occupancy.
            var columns = await Salon.On(() => LoginTests.Agenda(page).Children.Select(column => Headless.Phone.Texts(column).ToList()).ToList());
            Assert.Equal(new[] { "Bram", "(S) Anna", "(L) Chantal" }, columns.Select(texts => texts[0]));
            Assert.Equal(new[] { "(S) Anna", "19%", "Jan van Dijk", "Knippen heren", "Jan van Dijk", "Föhnen", "Sanne Visser", "Knippen dames" }, columns[1]);
            Assert.Equal(new[] { "18%", "0%" }, new[] { columns[0][1], columns[2][1] });
            // The occupancy label is the second child of the column's first child; 19% is below
            // 40, the red band that OccupancyColourBands pins down.
            var occupancy = (Label)((StackLayout)((StackLayout)LoginTests.Agenda(page).Children[1]).Children[0]).Children[1];
            Assert.Equal(Color.FromRgb(189, 30, 44), occupancy.TextColor);

            SfSchedule anna = Schedule(page, "Anna");
            // Work hours are decimal, so 17.5 is 17:30; Chantal, who has no work times, gets an
            // end hour of 0 below.
            Assert.Equal((9.0, 17.5), (anna.DayViewSettings.WorkStartHour, anna.DayViewSettings.WorkEndHour));
            var treatments = anna.DataSource.OfType<CustomAppointmentTreatment>().ToList();
            Assert.Equal(new[] { today.AddHours(9.5), today.AddHours(10), today.AddHours(13) }, treatments.Select(t => t.StartTime));
            Assert.Equal(today.AddHours(13.75), treatments[2].EndTime);
            Assert.Equal(new[] { true, true, false }, treatments.Select(t => t.IsPreferred));
            Assert.Equal(new[] { false, false, true }, treatments.Select(t => t.HasRemark));
            Assert.Equal(Color.FromHex("#ADD8E6"), treatments[0].Color);
            var pause = anna.DataSource.OfType<CustomBreak>().Single();
            Assert.Equal((today.AddHours(12), today.AddHours(12.5)), (pause.StartTime, pause.EndTime));
            // Views follow the data source order, treatments first and the break last, each drawn
            // by its own template.
            Assert.Equal(new[] { typeof(AppointmentTemplate), typeof(AppointmentTemplate), typeof(AppointmentTemplate), typeof(BreakTemplate) },
                ((StackLayout)anna.Content).Children.Select(view => view.GetType()));

            Assert.True(Schedule(page, "Bram").DataSource.OfType<CustomAppointmentTreatment>().First().IsFromWebsite);
            Assert.Equal(0.0, Schedule(page, "Chantal").DayViewSettings.WorkEndHour);
        }

        [Fact]
        public void OccupancyColourBands()
        {
            // Each pair tests both sides of one band edge: 80 and up is green, 60 to 79 yellow, 40
            // to 59 orange, and below 40 red.
            var colours = new[] { 80, 79, 60, 59, 40, 39 }.Select(percentage => new Employee { OccupationPercentage = percentage }.OccupationPercentageColor);

            Assert.Equal(new[] { (0, 146, 69), (255, 221, 20), (255, 221, 20), (253, 79, 0), (253, 79, 0), (189, 30, 44) },
                colours.Select(c => ((int)c.R, (int)c.G, (int)c.B)));
            Assert.Equal("75%", JsonConvert.DeserializeObject<Employee>("{\"OccupationPercentage\":75}").OccupationPercentage);
        }

        [Fact]
        public void AnAppointmentThatIsNoMutationHasNoOriginalDate()
        {
            // Round-trips an appointment that has only Date set; DateOriginal must stay null and
            // not take a default date.
            var appointment = JsonConvert.DeserializeObject<Appointment>(JsonConvert.SerializeObject(new Appointment { Date = DateTime.Today.AddHours(9.5) }));

            Assert.Null(appointment.DateOriginal);
        }
    }
}
