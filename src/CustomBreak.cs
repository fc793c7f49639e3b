/*
 * Extends the Syncfusion schedule appointment with break and employee identifiers and the
 * timetable-break flag.
 */
using Syncfusion.SfSchedule.XForms;
using System;

namespace SalonPortal
{
    public class CustomBreak : ScheduleAppointment
    {
        public Guid IdBreak { get; set; }

        public Guid IdEmployee { get; set; }

        public bool IsTimeTableBreak { get; set; }
    }
}
