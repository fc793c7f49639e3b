using System;
using System.Runtime.Serialization;

namespace SalonPortal
{
    /// <summary>
    /// De DataContract voor werktijd.
    /// </summary>
    [DataContract]
    public class WorkTime
    {
        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public WorkTime() { }

        /// <summary>
        /// Only the time of day is taken from timeFrom and timeUntill; their date parts are ignored
        /// in favour of date.
        /// </summary>
        public WorkTime(Guid idEmployee, DateTime date, DateTime timeFrom, DateTime timeUntill)
        {
            this.IdEmployee = idEmployee;
            this.Date = date;
            // Milliseconds are dropped.
            this.From = new TimeSpan(timeFrom.Hour, timeFrom.Minute, timeFrom.Second);
            this.Untill = new TimeSpan(timeUntill.Hour, timeUntill.Minute, timeUntill.Second);
        }

        /// <summary>
        /// De unieke identificatiecode van de medewerker
        /// </summary>
        /// <remarks>
        /// Type: Guid, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 0)]
        public Guid IdEmployee { get; set; }

        /// <summary>
        /// De datum.
        /// </summary>
        /// <example>2021-08-01</example>
        /// <remarks>
        /// Type: DateTime, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 1)]
        public DateTime Date { get; set; }

        /// <summary>
        /// De tijd vanaf.
        /// </summary>
        /// <example>09.00.00</example>
        /// <remarks>
        /// Type: TimeSpan, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 2)]
        public TimeSpan From { get; set; }

        /// <summary>
        /// De tijd tot.
        /// </summary>
        /// <example>17.00.00</example>
        /// <remarks>
        /// Type: TimeSpan, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 3)]
        public TimeSpan Untill { get; set; }

        /// <summary>
        /// De pauzetijd in uren.
        /// </summary>
        /// <example>1</example>
        /// <remarks>
        /// Type: double, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 4)]
        public double HoursBreak { get; set; }

        /// <summary>
        /// De werktijd.
        /// </summary>
        /// <remarks>
        /// Type: TimeSpan, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 5)]
        public TimeSpan MinutesWork
        {
            // Gross span from From to Until, with the break not deducted, e.g. 09:00 to 17:00
            // gives 8 hours. It is negative if Until lies before From.
            get { return Untill.Subtract(From); }
            // Assignments are discarded; the value is always derived.
            set { value = TimeSpan.Zero; }
        }

        /// <summary>
        /// De pauzetijd.
        /// </summary>
        /// <remarks>
        /// Type: TimeSpan, verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 6)]
        public TimeSpan MinutesBreak
        {
            // Converts hours to a span, e.g. 1.5 gives 90 minutes.
            get { return TimeSpan.FromHours(HoursBreak); }
            set { value = TimeSpan.Zero; }
        }

        /// <summary>
        /// Het aantal 15 minuten tijdvakken pauze.
        /// </summary>
        /// <remarks>
        /// Type: int, verplicht: Nee
        /// </remarks>
        public int Number
        {
            // The cast applies to TotalMinutes before dividing, so this is integer division and
            // any remainder is dropped, e.g. 50 minutes gives 3 slots of 15 minutes.
            get { return (int)MinutesBreak.TotalMinutes / 15; }
        }
    }
}
