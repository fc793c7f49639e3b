using System;
using System.Runtime.Serialization;

namespace SalonPortal
{
    /// <summary>
    /// De DataContract voor geblokkeerde tijd.
    /// </summary>
    [DataContract]
    public class Break
    {
        /// <summary>
        /// De unieke identificatiecode van de geblokkeerde tijd.
        /// </summary>
        [DataMember(IsRequired = false, Order = 0)]
        public Guid Id { get; set; }

        /// <summary>
        /// De unieke identificatiecode van de medewerker.
        /// </summary>
        [DataMember(IsRequired = true, Order = 1)]
        public Guid IdEmployee { get; set; } = Guid.Empty;

        /// <summary>
        /// Stored with its time of day; Date returns only the date part, with the times held
        /// separately in TimeFrom and TimeUntill.
        /// </summary>
        private DateTime _date;

        /// <summary>
        /// De datum.
        /// </summary>
        [DataMember(IsRequired = true, Order = 2)]
        public DateTime Date { get { return _date.Date; } set { _date = value; } }

        /// <summary>
        /// De tijd vanaf.
        /// </summary>
        [DataMember(IsRequired = true, Order = 3)]
        public TimeSpan TimeFrom { get; set; }

        /// <summary>
        /// De tijd tot.
        /// </summary>
        [DataMember(IsRequired = true, Order = 4)]
        public TimeSpan TimeUntill { get; set; }

        /// <summary>
        /// Geeft aan dat dit roosterverlof is.
        /// </summary>
        /// <example>True</example>
        /// <remarks>
        /// Type: bool, verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 5)]
        public bool IsTimeTableBreak { get; set; }
    }
}
