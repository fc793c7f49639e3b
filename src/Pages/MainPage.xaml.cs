/*
 * Shows today's agenda after login, as one day-view schedule column per employee. OnAppearing
 * either reloads the agenda when already logged in, or tries the saved login and otherwise pushes
 * the login popup. LoadAgenda fetches employees, work times, appointments and breaks for today
 * through Fetch. It then builds, for each employee, a collection of their treatments and breaks
 * plus an occupation percentage. A tap on a free slot opens one shared AppointmentPage loaded with
 * that slot's time and employee. Logout clears the login state and the agenda and brings the login
 * popup back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SalonPortal.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// The {0} placeholder receives the date string that LoadAgenda passes to Fetch through
        /// string.Format; the same holds for the three URLs below.
        /// </summary>
        private const string _urlFetchEmployees = "https://api.salonservice.example/employee/[token]/FetchEmployees?date={0}";
        private const string _urlFetchWorkTimes = "https://api.salonservice.example/employee/[token]/FetchWorkTimes?date={0}";
        private const string _urlFetchAppointments = "https://api.salonservice.example/appointment/[token]/FetchAppointments?date={0}";
        private const string _urlFetchBreaks = "https://api.salonservice.example/appointment/[token]/FetchBreaks?date={0}";

        /// <summary>
        /// One selector is shared by every employee's schedule, so its two DataTemplates are built
        /// once for the whole page.
        /// </summary>
        private readonly DataTemplateSelector _templateSelector = new AgendaTemplateSelector();
        /// <summary>
        /// Created on the first tap of a free slot and reused for every later tap, so its Start
        /// runs only once.
        /// </summary>
        private AppointmentPage _appointmentPage;
        /// <summary>
        /// Set by Start and cleared by logout; it decides whether OnAppearing reloads the agenda or
        /// goes through login again.
        /// </summary>
        private bool _isLoggedIn;

        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Logged in, the agenda is loaded again (e.g. back from booking); otherwise the saved login
        /// is tried, and without one, or when it fails, the login popup opens.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (_isLoggedIn)
            {
                await LoadAgenda();
                return;
            }

            Dictionary<string, string> login = await LoginPopupPage.FetchExistingLogin();
            // The saved login must hold the keys SerialNumber, Username and Password, or the
            // indexer throws. A null result from Login counts as a failed login and leads to the
            // popup. The popup instance used here for Login is never pushed; the else branch
            // pushes a fresh one.
            if (login != null && await new LoginPopupPage(this).Login(this, login["SerialNumber"], login["Username"], login["Password"]) != null)
                Start();
            else
                await PopupNavigation.Instance.PushAsync(new LoginPopupPage(this));
        }

        public async void Start()
        {
            // Set before the awaits, so an OnAppearing raised while the popups close already takes
            // the reload branch.
            _isLoggedIn = true;
            await PopupNavigation.Instance.PopAllAsync();
            await LoadAgenda();
        }

        private async Task LoadAgenda()
        {
            // All four requests use this one day string, so every list describes the same date.
            string date = DateTime.Today.ToISO();
            // The four requests run one after another, each awaited before the next starts.
            List<Employee> employees = await Fetch<Employee>(_urlFetchEmployees, date);
            List<WorkTime> workTimes = await Fetch<WorkTime>(_urlFetchWorkTimes, date);
            List<Appointment> appointments = await Fetch<Appointment>(_urlFetchAppointments, date);
            List<Break> breaks = await Fetch<Break>(_urlFetchBreaks, date);

            // Cleared only after every fetch has finished, so the previous columns stay on screen
            // while loading.
            layoutAgenda.Children.Clear();
            // Columns go left to right by ascending Sequence; OrderBy is stable, so employees with
            // equal Sequence keep the order the service sent.
            foreach (Employee employee in employees.OrderBy(e => e.Sequence))
            {
                var collection = new ScheduleAppointmentEmployeeCollection { Employee = employee };
                foreach (Appointment appointment in appointments)
                {
                    // An appointment with treatments for several employees puts one item in each
                    // of their columns, one item per treatment rather than per appointment.
                    foreach (AppointmentTreatment treatment in appointment.AppointmentTreatments.Where(t => t.IdEmployee == employee.Id))
                    {
                        // Times are the appointment's date plus the treatment's time of day; for
                        // example, a date at midnight plus TimeFrom 09:30 gives 09:30 that day.
                        // IsPreferred is true only in the preferred employee's column.
                        collection.Add(new CustomAppointmentTreatment
                        {
                            IdAppointmentTreatment = treatment.Id,
                            IdAppointment = appointment.Id,
                            IdEmployee = employee.Id,
                            StartTime = appointment.Date.Add(treatment.TimeFrom),
                            EndTime = appointment.Date.Add(treatment.TimeUntill),
                            Subject = treatment.TreatmentDescription,
                            Color = Color.FromHex(treatment.Color),
                            Notes = appointment.Remark,
                            Description = appointment.Description,
                            CustomerFullName = appointment.CustomerFullName,
                            IndicatorGender = appointment.IndicatorGender,
                            IsPreferred = appointment.IdEmployeePreferred == employee.Id,
                            IsFromWebsite = appointment.IsFromWebsite
                        });
                    }
                }

                // Breaks go into the same collection as the treatments; the template selector
                // later tells them apart by type.
                foreach (Break pause in breaks.Where(b => b.IdEmployee == employee.Id))
                {
                    collection.Add(new CustomBreak
                    {
                        IdBreak = pause.Id,
                        IdEmployee = employee.Id,
                        IsTimeTableBreak = pause.IsTimeTableBreak,
                        StartTime = pause.Date.Add(pause.TimeFrom),
                        EndTime = pause.Date.Add(pause.TimeUntill)
                    });
                }

                // Booked treatment minutes over the working minutes less the break.
                WorkTime workTime = workTimes.FirstOrDefault(w => w.IdEmployee == employee.Id);
                // For example, treatments of 45 and 30 minutes give 75 booked minutes. With
                // MinutesWork of 8 hours and MinutesBreak of 30 minutes, 450 minutes remain, and
                // 100 × 75 / 450 = 16.67 rounds to 17. Math.Round rounds halves to even, so 12.5
                // becomes 12. An employee without a work time gets 0.
                double minutesBooked = collection.ToCustomAppointmentTreatment().Sum(t => (t.EndTime - t.StartTime).TotalMinutes);
                employee.OccupationPercentage = workTime == null ? 0 : (int)Math.Round(100 * minutesBooked / (workTime.MinutesWork - workTime.MinutesBreak).TotalMinutes);

                // workTime may be null here; EmployeeView then leaves the schedule's working hours
                // at their defaults.
                layoutAgenda.Children.Add(EmployeeView(collection, workTime));
            }
        }

        private View EmployeeView(ScheduleAppointmentEmployeeCollection collection, WorkTime workTime)
        {
            // Each employee gets their own SfSchedule with their collection as DataSource;
            // Schedule_CellTapped reads the employee back from that DataSource.
            var schedule = new SfSchedule { ScheduleView = ScheduleView.DayView, AppointmentTemplate = _templateSelector, DataSource = collection };
            if (workTime != null)
                schedule.DayViewSettings = new DayViewSettings { WorkStartHour = workTime.From.ToDouble(), WorkEndHour = workTime.Untill.ToDouble() };
            schedule.CellTapped += Schedule_CellTapped;

            // The header shows the employee's description in bold and the percentage computed in
            // LoadAgenda, coloured by OccupationPercentageColor.
            var header = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(5) };
            header.Children.Add(new Label { Text = collection.Employee.Description, FontAttributes = FontAttributes.Bold });
            header.Children.Add(new Label { Text = (string)collection.Employee.OccupationPercentage, TextColor = collection.Employee.OccupationPercentageColor });

            // Every column has a fixed requested width of 300 and holds the header above the
            // schedule.
            var column = new StackLayout { WidthRequest = 300 };
            column.Children.Add(header);
            column.Children.Add(schedule);
            return column;
        }

        /// <summary>
        /// Fills the date into the URL template and reads the response as a JSON list of T.
        /// </summary>
        private async Task<List<T>> Fetch<T>(string url, string date)
        {
            string response = await ConnectionWrapper.GetData(this, string.Format(url, date), ConnectionWrapper.SuppressError.NoContent);

            try
            {
                return JsonConvert.DeserializeObject<List<T>>(response);
            }
            catch (Exception ex)
            {
                // The log gets the URL template, not the formatted URL. The empty list lets
                // LoadAgenda go on, drawing no columns, items or breaks for that list.
                LogService.LogError(ex, url);
                return new List<T>();
            }
        }

        /// <summary>
        /// A tap on a free slot opens the appointment page for that time and employee; a tap on an
        /// appointment or break opens nothing.
        /// </summary>
        private async void Schedule_CellTapped(object sender, CellTappedEventArgs e)
        {
            if (e.Appointment != null)
                return;

            // The page is built and started only once; each later tap only calls Load with the new
            // time and employee.
            if (_appointmentPage == null)
            {
                _appointmentPage = new AppointmentPage();
                _appointmentPage.Start();
            }

            // The cast holds because EmployeeView sets every schedule's DataSource to a
            // ScheduleAppointmentEmployeeCollection.
            _appointmentPage.Load(e.Datetime, ((ScheduleAppointmentEmployeeCollection)((SfSchedule)sender).DataSource).Employee);
            await Navigation.PushAsync(_appointmentPage);
        }

        private async void ToolbarLogout_Clicked(object sender, EventArgs e)
        {
            LoginPopupPage.Logout();
            _isLoggedIn = false;
            // The previous user's columns are removed before the login popup appears.
            layoutAgenda.Children.Clear();
            await PopupNavigation.Instance.PushAsync(new LoginPopupPage(this));
        }

        /// <summary>
        /// A CustomBreak gets the break template; every other item, CustomAppointmentTreatment
        /// included, gets the appointment template.
        /// </summary>
        private class AgendaTemplateSelector : DataTemplateSelector
        {
            private readonly DataTemplate _appointmentTemplate = new DataTemplate(typeof(AppointmentTemplate));
            private readonly DataTemplate _breakTemplate = new DataTemplate(typeof(BreakTemplate));

            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                return item is CustomBreak ? _breakTemplate : _appointmentTemplate;
            }
        }
    }
}
