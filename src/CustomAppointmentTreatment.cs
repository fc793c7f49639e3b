/*
 * Extends the Syncfusion schedule appointment with the identifiers of the treatment, appointment
 * and employee, and derives display values from its flags: icon file names, a width of 25 when
 * preferred, and a remark flag.
 */
using Syncfusion.SfSchedule.XForms;
using System;

namespace SalonPortal
{
    public class CustomAppointmentTreatment : ScheduleAppointment
    {
        public Guid IdAppointmentTreatment { get; set; }

        public Guid IdAppointment { get; set; }

        public Guid IdEmployee { get; set; }

        public char IndicatorGender { get; set; }

        public string Description { get; set; }

        public bool IsPreferred { get; set; }

        public bool IsFromWebsite { get; set; }

        /// <summary>
        /// Remark only reads the base Notes text, so HasRemark and ImageRemark follow Notes, and
        /// notes of only whitespace count as no remark.
        /// </summary>
        public bool HasRemark { get { return !string.IsNullOrWhiteSpace(Remark); } }

        public double PreferredWidthRequest
        {
            get { return IsPreferred ? 25 : 0; }
        }

        public string ImageGender
        {
            get
            {
                // Only 'M' gives the male icon; any other value, including an unset char, gives
                // female.png.
                if (IndicatorGender == 'M') return "male.png";
                else return "female.png";
            }
        }

        public string ImagePreferred
        {
            get { return IsPreferred ? "preferred.png" : ""; }
        }

        public string ImageFromWebsite
        {
            get { return IsFromWebsite ? "website.png" : ""; }
        }

        public string ImageRemark
        {
            get { return HasRemark ? "remark.png" : ""; }
        }

        public string CustomerFullName { get; set; }

        public string Remark { get { return Notes; } }
    }
}
