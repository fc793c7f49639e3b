// Stand-in for the Syncfusion licensing and SfSchedule packages (not served here): the licence
// registration and a schedule view that makes one child view per appointment through its template.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>
        /// Takes the key as the app registers it; this stand-in validates no key.
        /// </summary>
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}

namespace Syncfusion.SfSchedule.XForms
{
    public class ScheduleAppointment
    {
        public string Subject { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public Color Color { get; set; }
        public string Notes { get; set; }
    }

    public class ScheduleAppointmentCollection : ObservableCollection<ScheduleAppointment>
    {
    }

    public enum ScheduleView
    {
        DayView
    }

    public class DayViewSettings
    {
        public double WorkStartHour { get; set; }
        public double WorkEndHour { get; set; }
    }

    public class CellTappedEventArgs : EventArgs
    {
        public CellTappedEventArgs(DateTime datetime, object appointment)
        {
            Datetime = datetime;
            Appointment = appointment;
        }

        public DateTime Datetime { get; }

        /// <summary>
        /// The appointment under the tap, or null for a free slot.
        /// </summary>
        public object Appointment { get; }
    }

    public class SfSchedule : ContentView
    {
        private IEnumerable _dataSource;

        public ScheduleView ScheduleView { get; set; }

        public DayViewSettings DayViewSettings { get; set; } = new DayViewSettings();

        /// <summary>
        /// A DataTemplate, or a DataTemplateSelector choosing one per appointment; set before DataSource.
        /// </summary>
        public DataTemplate AppointmentTemplate { get; set; }

        public IEnumerable DataSource
        {
            get => _dataSource;
            set
            {
                _dataSource = value;
                var layout = new StackLayout();
                foreach (var appointment in value)
                {
                    var template = AppointmentTemplate is DataTemplateSelector selector ? selector.SelectTemplate(appointment, this) : AppointmentTemplate;
                    var view = (View)template.CreateContent();
                    view.BindingContext = appointment;
                    layout.Children.Add(view);
                }
                Content = layout;
            }
        }

        public event EventHandler<CellTappedEventArgs> CellTapped;

        /// <summary>
        /// A tap on the schedule at the given time, as the platform reports it.
        /// </summary>
        public void SendCellTapped(DateTime datetime)
        {
            var appointment = _dataSource?.OfType<ScheduleAppointment>().FirstOrDefault(a => a.StartTime <= datetime && datetime < a.EndTime);
            CellTapped?.Invoke(this, new CellTappedEventArgs(datetime, appointment));
        }
    }
}
