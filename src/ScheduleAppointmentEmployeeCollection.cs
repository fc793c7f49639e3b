using System.Collections.Generic;
using System.Linq;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;
using Xamarin.Essentials;
using static Syncfusion.SfSchedule.XForms.ScheduleView;

namespace SalonPortal
{
  /// <summary>
  /// Holds one employee's schedule items.
  /// </summary>
  public class ScheduleAppointmentEmployeeCollection : ScheduleAppointmentCollection
  {
    #region Properties

    /// <summary>
    /// Gets or sets a <see cref="Employee"/> object.
    /// </summary>
    public Employee Employee { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Method that returns the current custom appointments.
    /// </summary>
    /// <returns>The current appointments.</returns>
    internal List<CustomAppointmentTreatment> ToCustomAppointmentTreatment()
    {
      // An empty list, never null, is returned when the collection has no matching items, so
      // callers can iterate without a null check.
      var appointments = new List<CustomAppointmentTreatment>();

      if (Count > 0)
      {
        // Exact type match, not "is": an item of a class derived from CustomAppointmentTreatment
        // is left out, so only items whose runtime type is exactly this class are returned.
        var originalAppointments = this.Where(w => w.GetType() == typeof(CustomAppointmentTreatment)).ToList();
        foreach (CustomAppointmentTreatment original in originalAppointments)
        {
          appointments.Add(original);
        }
      }

      return appointments;
    }

    /// <summary>
    /// Method that returns the current custom breaks.
    /// </summary>
    /// <returns>The current breaks.</returns>
    internal List<CustomBreak> ToCustomBreak()
    {
      var appointments = new List<CustomBreak>();

      if (Count > 0)
      {
        // Exact type match, so subclasses of CustomBreak are skipped; treatments and breaks never
        // overlap between the two lists.
        var originalAppointments = this.Where(w => w.GetType() == typeof(CustomBreak)).ToList();
        foreach (CustomBreak original in originalAppointments)
        {
          appointments.Add(original);
        }
      }

      return appointments;
    }
    #endregion
  }
}
