using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace SalonPortal
{
    /// <summary>
    /// De DataContract voor een afspraak.
    /// </summary>
    [DataContract]
    public class Appointment
    {
        #region Private member variabelen.

        /// <summary>
        /// Fallback gender used only while no Customer is attached; once Customer is set, the
        /// property reads the customer's value and this field is ignored.
        /// </summary>
        private char _indicatorGender = 'F';

        #endregion

        #region DataMembers.

        /// <summary>
        /// Unieke identificatie van een afspraak
        /// </summary>
        /// <example>2f34493b-d6ef-4061-8177-a52e88584093</example>
        /// <remarks>
        /// Bepaalt zelf bij het toevoegen v.e. afspraak een Guid.<br/>
        /// Type: Guid, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 0)]
        public Guid Id { get; set; }

        [DataMember(IsRequired = false, Order = 1)]
        public int IdExternal { get; set; } = 0;

        /// <summary>
        /// Relatie van de klant en eventueel aanwezige bijdrager
        /// </summary>
        /// <remarks>
        /// Type: Customer, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 2)]
        public Customer Customer { get; set; }

        /// <summary>
        /// Indicator voor het geslacht
        /// </summary>
        /// <example>M</example>
        /// <remarks>
        /// Type: char, verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 3)]
        public char IndicatorGender
        {
            get
            {
                // Customer takes precedence: a value assigned through the setter is kept but not
                // returned while Customer is non-null, so setting both leaves the customer's
                // gender visible.
                if (this.Customer == null) { return _indicatorGender; }
                else { return this.Customer.IndicatorGender; }
            }
            set { _indicatorGender = value; }
        }

        /// <summary>
        /// Naam van de klant
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 4)]
        public string CustomerFullName
        {
            get
            {
                // Same precedence rule as IndicatorGender: with a Customer attached the assigned
                // name is shadowed by Customer.FullName, so a deserialized name survives only for
                // appointments without a customer object.
                if (this.Customer == null) { return _customerFullName; }
                else { return this.Customer.FullName; }
            }
            set { _customerFullName = value; }
        }
        private string _customerFullName = null;

        /// <summary>
        /// Mobiele telefoonnummer van de klant
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 5)]
        public string CustomerTelephoneMobile
        {
            get
            {
                // Returns the stored number only when Customer is null; otherwise the customer's
                // mobile number wins, even if that one is null.
                if (this.Customer == null) { return _customerTelephoneMobile; }
                else { return this.Customer.TelephoneMobile; }
            }
            set { _customerTelephoneMobile = value; }
        }
        private string _customerTelephoneMobile = null;

        /// <summary>
        /// E-mailadres van de klant
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 6)]
        public string CustomerEmail
        {
            get
            {
                // Customer.Email overrides the stored value whenever a Customer is attached,
                // including when Customer.Email is null.
                if (this.Customer == null) { return _customerEmail; }
                else { return this.Customer.Email; }
            }
            set { _customerEmail = value; }
        }
        private string _customerEmail = null;

        /// <summary>
        /// De unieke identificatiecode van de bij de afspraak behorende medewerker.
        /// </summary>
        /// <example>2f34493b-d6ef-4061-8177-a52e88584093</example>
        /// <remarks>
        /// Type: Guid, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 8)]
        public Guid IdEmployee { get; set; } = Guid.Empty;

        /// <summary>
        /// De voorkeursnaam van de medewerker.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 7)]
        public string EmployeePreferredFirstName { get; set; } = null;

        /// <summary>
        /// De unieke identificatiecode van de voorkeursmedewerker.
        /// </summary>
        /// <example>2f34493b-d6ef-4061-8177-a52e88584093</example>
        /// <remarks>
        /// Type: Guid, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 9)]
        public Guid IdEmployeePreferred { get; set; } = Guid.Empty;

        /// <summary>
        /// De unieke identificatiecode van de medewerker die de afspraak bevestigt heeft.
        /// </summary>
        /// <example>2f34493b-d6ef-4061-8177-a52e88584093</example>
        /// <remarks>
        /// Type: Guid, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 10)]
        public Guid IdEmployeeConfirmation { get; set; } = Guid.Empty; 

        /// <summary>
        /// De unieke identificatiecode van de medewerker die de afspraak verwijderd heeft.
        /// </summary>
        /// <example>2f34493b-d6ef-4061-8177-a52e88584093</example>
        /// <remarks>
        /// Type: Guid, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 11)]
        public Guid IdEmployeeDelete { get; set; } = Guid.Empty;


        [DataMember(IsRequired = false, Order = 12)]
        public Guid ReminderId { get; set; } = Guid.Empty;

        /// <summary>
        /// De status van de afspraak
        /// </summary>
        /// <example>S, B, O, G, C</example>
        /// <remarks>
        /// Type: AppointmentStatus, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 13)]
        public AppointmentStatus AppointmentStatus { get; set; }

        /// <summary>
        /// De omschrijving van de afspraak
        /// </summary>
        /// <example>knippen, föhnen</example>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 14)]
        public string Description
        {
            get
            {
                // An explicitly set description always wins; otherwise the treatment descriptions
                // are joined in list order, and an empty or missing list yields null rather than
                // an empty string.
                if (_description != null) { return _description; }
                else if (AppointmentTreatments == null || AppointmentTreatments.Count <= 0) { return null; }
                else
                {
                    // The separator is added only when the builder already holds text, e.g.
                    // "knippen" and "föhnen" give "knippen, föhnen". A null TreatmentDescription
                    // appends nothing but the comma still follows for the next item.
                    return AppointmentTreatments.Aggregate(new StringBuilder(), (current, next) => current.Append(current.Length == 0 ? "" : ", ").Append(next.TreatmentDescription)).ToString();
                }
            }
            set { _description = value; }
        }

        private string _description;

        /// <summary>
        /// De opmerkingen bij de afspraak
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 15)]
        public string Remark { get; set; }

        /// <summary>
        /// Geeft aan of het een afspraak van de website is.
        /// </summary>
        /// <example>True</example>
        /// <remarks>
        /// Type: bool, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 16)]
        public bool IsFromWebsite { get; set; }

        /// <summary>
        /// Geeft aan of de klant niet is verschenen.
        /// </summary>
        /// <example>True</example>
        /// <remarks>
        /// Type: bool, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 17)]
        public bool IsNoShow { get; set; } = false;

        /// <summary>
        /// Geeft aan of de klant contant aanwezig is.
        /// </summary>
        /// <example>True</example>
        /// <remarks>
        /// Type: bool, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 18)]
        public bool IsCustomerPresent { get; set; } = false;

        /// <summary>
        /// Geeft aan of de afspraak vooruit betaald is.
        /// </summary>
        /// <example>True</example>
        /// <remarks>
        /// Type: bool, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 19)]
        public bool IsPrepaid { get; set; } = false;

        /// <summary>
        /// Geeft aan of de afspraak afgehandeld is.
        /// </summary>
        /// <example>True</example>
        /// <remarks>
        /// Type: bool, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 20)]
        public bool IsSettled { get; set; } = false;

        /// <summary>
        /// Geeft aan of afzeggen nog is toegestaan,
        /// </summary>
        /// <example>True</example>
        /// <remarks>
        /// Type: bool, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 21)]
        public bool IsCancellationAllowed { get; set; } = false;

        /// <summary>
        /// De datum van de afspraak.
        /// </summary>
        /// <example>2021-01-15</example>
        /// <remarks>
        /// Type: DateTime, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 22)]
        public DateTime Date { get { return _date.Date; } set { _date = value; } }
        /// <summary>
        /// Keeps the full assigned value including time of day; Date strips it on read.
        /// </summary>
        private DateTime _date;

        /// <summary>
        /// De datum/tijd van de afspraak vanaf.
        /// Deze data kan dan optioneel gebruikt worden, zo niet dan wordt die berekend vanuit het eerste treatment en bestaat deze uit Date ('00:00:00') + TimeFrom v.h. eerste treatment.
        /// </summary>
        /// <example>2021-01-15T12:05:10</example>
        /// <remarks>
        /// Type: DateTime, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = false, Order = 23)]
        public DateTime DateTimeFrom
        {
            get
            {
                // Without an explicit start, the start is midnight of Date plus the first
                // treatment's TimeFrom, e.g. Date 2021-01-15 and TimeFrom 09:30 give
                // 2021-01-15T09:30. It uses index 0, not the earliest TimeFrom, so the list order
                // matters.
                if (_dateTimeFrom.HasValue) { return _dateTimeFrom.Value; }
                else { return _date.Date.AddMinutes(AppointmentTreatments?.Count > 0 ? AppointmentTreatments[0].TimeFrom.TotalMinutes : 0); }
            }
            set { _dateTimeFrom = value; }
        }
        private DateTime? _dateTimeFrom = null;

        /// <summary>
        /// De datum/tijd van de afspraak tot.
        /// De waarde wordt berekend uit DateTimeFrom + Duration, waarbij Duration wordt berekend vanuit de treatments en bestaat uit de som van alle Duration's.
        /// </summary>
        /// <example>2021-01-15T12:35:10</example>
        /// <remarks>
        /// Type: DateTime, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = false, Order = 24)]
        public DateTime DateTimeUntill
        {
            // Derived on every read as start plus Duration minutes, e.g. 09:30 plus 45 gives
            // 10:15. An explicit Duration override shifts the end as well.
            get { return DateTimeFrom.AddMinutes(Duration); }
            set { value = DateTime.MinValue; }
        }

        /// <summary>
        /// De datum waarop de afspraak is toegevoegd.
        /// </summary>
        /// <example>2021-01-10</example>
        /// <remarks>
        /// Type: DateTime, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 25)]
        public DateTime DateCreation
        {
            get
            {
                // Without a stored creation date this returns the current day on each read, so the
                // value changes when read on a later day.
                if (!_dateCreation.HasValue) { return DateTime.Today; }
                return _dateCreation.Value.Date;
            }
            set { _dateCreation = value; }
        }
        private DateTime? _dateCreation = null;

        /// <summary>
        /// De datum van de oorspronkelijke afspraak. (Indien het een mutatie betreft, anders leeg)
        /// </summary>
        /// <example>2021-01-10</example>
        /// <remarks>
        /// Type: DateTime?, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 26)]
        public DateTime? DateOriginal
        {
            get
            {
                // Null when the appointment is no mutation; a stored value is truncated to its date.
                if (!_dateOriginal.HasValue) { return null; }
                return _dateOriginal.Value.Date;
            }
            set { _dateOriginal = value; }
        }
        private DateTime? _dateOriginal = null;

        /// <summary>
        /// De datum waarop de sms bevestiging naar de klant is verzonden.
        /// </summary>
        /// <example>2021-01-10</example>
        /// <remarks>
        /// Type: DateTime, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 27)]
        public DateTime DateSmsConfirmation
        {
            get
            {
                // When unset (no SMS sent), DateTime.MinValue is returned.
                if (!_dateSmsConfirmation.HasValue) { return DateTime.MinValue; }
                return _dateSmsConfirmation.Value.Date;
            }
            set { _dateSmsConfirmation = value; }
        }
        private DateTime? _dateSmsConfirmation = null;

        /// <summary>
        /// De datum waarop de sms herinnering naar de klant is verzonden.
        /// </summary>
        /// <example>2021-01-12</example>
        /// <remarks>
        /// Type: DateTime, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 28)]
        public DateTime DateSmsReminder
        {
            get
            {
                // Same fallback as the confirmation date: unset returns DateTime.MinValue.
                if (!_dateSmsReminder.HasValue) { return DateTime.MinValue; }
                return _dateSmsReminder.Value.Date;
            }
            set { _dateSmsReminder = value; }
        }
        private DateTime? _dateSmsReminder = null;

        /// <summary>
        /// De duur van de totale afspraak.
        /// </summary>
        /// <example>30</example>
        /// <remarks>
        /// Type: int, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 29)]
        public int Duration
        {
            get
            {
                if (_duration.HasValue) { return _duration.Value; }
                // Sums the treatment durations in minutes, e.g. 30 and 15 give 45; gaps between
                // treatments are not counted, and a set value replaces the sum entirely.
                return AppointmentTreatments == null || AppointmentTreatments.Count <= 0 ? 0 : AppointmentTreatments.Sum(x => x.Duration);
            }
            set { _duration = value; }
        }
        private int? _duration = null;

        /// <summary>
        /// Het bij (vooruit)reservering ontvangen bedrag.
        /// </summary>
        /// <remarks>
        /// Type: double, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 30)]
        public double AmountPrepaid { get; set; } = 0;

        /// <summary>
        /// De lijst met afspraak behandelingen
        /// </summary>
        /// <remarks>
        /// Type: List<AppointmentTreatment>, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 31)]
        public List<AppointmentTreatment> AppointmentTreatments { get; set; }

        /// <summary>
        /// Geeft aan of de bevesteging via de sms dient te worden verzonden en de herinnering via sms. 
        /// </summary>
        /// <example>true</example>
        /// <remarks>
        /// Type: bool, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 32)]
        public bool SendSms { get; set; } = false;

        #endregion
    }
}
