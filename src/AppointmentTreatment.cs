using System;
using System.Runtime.Serialization;

namespace SalonPortal
{
    /// <summary>
    /// De DataContract voor een afspraak behandeling.
    /// </summary>
    [DataContract]
    public class AppointmentTreatment
    {
        #region Constructor

        /// <summary>
        /// Standaard constructor
        /// </summary>
        public AppointmentTreatment() { }

        #endregion

        #region Private member variabelen.

        /// <summary>
        /// Guid.Empty means not recorded, so IdEmployeeOriginal falls back to the current
        /// IdEmployee; an explicitly assigned empty Guid is treated the same way.
        /// </summary>
        private Guid _keyEmployeeOriginal = Guid.Empty;

        /// <summary>
        /// Null means the original time was never set, in which case the current TimeFrom is
        /// reported as the original.
        /// </summary>
        private TimeSpan? _timeFromOriginal = null;

        private TimeSpan? _timeUntillOriginal = null;

        /// <summary>
        /// Null falls back to the current PoseTime; an explicit 0 is kept as 0.
        /// </summary>
        private int? _minutesPoseOriginal = null;

        /// <summary>
        /// Tijdsduur v.e. pauze, welke tijdens deze behandeling vereist is.
        /// </summary>
        /// <example>15.00</example>
        /// <remarks>
        /// Type: int, verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 11)]
        public int PoseTime { get; set; } = 0;

        #endregion

        #region DataMembers

        /// <summary>
        /// De unieke identificatiecode van de afspraaktreatment.
        /// </summary>
        /// <example>2f34493b-d6ef-4061-8177-a52e88584093</example>
        /// <remarks>
        /// De SalonId en Id vormen samen de unieke identificatie.<br/>
        /// Type: Guid, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 0)]
        public Guid Id { get; set; }

        /// <summary>
        /// De unieke idendificatiecode van de behandeling.
        /// </summary>
        /// <example>2f34493b-d6ef-4061-8177-a52e88584093</example>
        /// <remarks>
        /// Type: Guid, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 1)]
        public Guid IdTreatment { get; set; }

        /// <summary>
        /// De unieke identificatiecode van de behandeling-combinatie.
        /// </summary>
        /// <example>2f34493b-d6ef-4061-8177-a52e88584093</example>
        /// <remarks>
        /// Type: Guid, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 2)]
        public Guid IdComposition { get; set; }

        /// <summary>
        /// De unieke identificatiecode van de medewerker waarvoor de afspraak is.
        /// </summary>
        /// <example>2f34493b-d6ef-4061-8177-a52e88584093</example>
        /// <remarks>
        /// Type: Guid, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 3)]
        public Guid IdEmployee { get; set; }

        /// <summary>
        /// De unieke identificatiecode van de oorspronkelijke medewerker waarvoor de behandeling is gereserveerd.
        /// </summary>
        /// <example>2f34493b-d6ef-4061-8177-a52e88584093</example>
        /// <remarks>
        /// Type: Guid, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 4)]
        public Guid IdEmployeeOriginal
        {
            get
            {
                // Reads back as the current employee until an original is set, so an unchanged
                // booking reports the same employee twice.
                if (_keyEmployeeOriginal == Guid.Empty) { return IdEmployee; } else { return _keyEmployeeOriginal; }
            }
            set { _keyEmployeeOriginal = value; }
        }

        /// <summary>
        /// Het nummer v.d. behandeling binnen de afspraak.
        /// </summary>
        /// <example>1</example>
        /// <remarks>
        /// Type: int, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 5)]
        public int SequenceNumber { get; set; }

        /// <summary>
        /// De tijd v.d. medewerker waarop hij de afspraak start.
        /// </summary>
        /// <example>09:00:00</example>
        /// <remarks>
        /// Type: TimeSpan, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 6)]
        public TimeSpan TimeFrom { get; set; }

        /// <summary>
        /// De tijd v.d. medewerker waarop hij de afspraak eindigd.
        /// </summary>
        /// <example>09:00:00</example>
        /// <remarks>
        /// Type: TimeSpan, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 7)]
        public TimeSpan TimeUntill { get; set; }

        /// <summary>
        /// Tijdsduur v.d. te besteden tijd.
        /// </summary>
        /// <example>
        /// Het berekend TimeUntill - TimeFrom
        /// </example>
        /// <remarks>
        /// Type: int, verplicht: N.v.t.
        /// </remarks>
        [DataMember(IsRequired = false, Order = 10)]
        public int Duration
        {
            get
            {
                // Whole minutes between TimeFrom and TimeUntill, truncated, e.g. 09:00 to 09:45
                // gives 45. It is negative when TimeUntill lies before TimeFrom, and PoseTime is
                // not subtracted.
                return (int)(TimeUntill - TimeFrom).TotalMinutes;
            }
            set { value = 0; }
        }

        /// <summary>
        /// De tijd v.d. medewerker waarop hij de afspraak zou starten, zoals bij de boking was ingepland.
        /// </summary>
        /// <example>09:00:00</example>
        /// <remarks>
        /// Type: TimeSpan, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 8)]
        public TimeSpan TimeFromOriginal
        {
            get
            {
                // Reports the current start as the original until one is stored, so a comparison
                // with TimeFrom shows no change by default.
                if (!_timeFromOriginal.HasValue) { return TimeFrom; } else { return _timeFromOriginal.Value; }
            }
            set { _timeFromOriginal = value; }
        }

        /// <summary>
        /// De tijd v.d. medewerker waarop hij de afspraak zou eindigen, zoals bij de boking was ingepland.
        /// </summary>
        /// <example>09:00:00</example>
        /// <remarks>
        /// Type: TimeSpan, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 9)]
        public TimeSpan TimeUntillOriginal
        {
            get
            {
                // Falls back to the current end time while no original end has been stored.
                if (!_timeUntillOriginal.HasValue) { return TimeUntill; } else { return _timeUntillOriginal.Value; }
            }
            set { _timeUntillOriginal = value; }
        }

        /// <summary>
        /// De pauzetijd binnen de behandeling, zoals bij de boking was ingepland.
        /// </summary>
        /// <example>15</example>
        /// <remarks>
        /// Type: int, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 12)]
        public int PoseTimeOriginal
        {
            get
            {
                // Falls back to the current PoseTime while no original pause has been stored.
                if (!_minutesPoseOriginal.HasValue) { return PoseTime; } else { return _minutesPoseOriginal.Value; }
            }
            set { _minutesPoseOriginal = value; }
        }

        /// <summary>
        /// De behandeling zoals die op de afspraak van toepassing is.
        /// </summary>
        /// <example>knippen</example>
        /// <remarks>
        /// Type: string, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 13)]
        public string TreatmentDescription { get; set; }

        /// <summary>
        /// De combinatie met andere behandeling(en) zoals die voor deze behandeling van toepassing is.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 14)]
        public string CompositionDescription { get; set; }

        /// <summary>
        /// Geeft aan dat deze behandeling onderdeel v.e. gewijzigde afspraak is.
        /// </summary>
        /// <example>True</example>
        /// <remarks>
        /// Type: bool, verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 15)]
        public bool IsTimeModifiedCustomer { get; set; } = false;

        /// <summary>
        /// Kleur van de medewerker.
        /// </summary>
        /// <example>Bijv. #FF0000</example>
        /// <remarks>
        /// Type: string, verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 16)]
        public string Color { get; set; }
        #endregion
    }
}
