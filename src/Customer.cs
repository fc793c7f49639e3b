using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Drawing;

namespace SalonPortal
{
    /// <summary>
    /// De DataContract voor een klant.
    /// </summary>
    [DataContract]
    public class Customer
    {
        /// <summary>
        /// De unieke identificatiecode v.h. account.
        /// </summary>
        /// <example>2f34493b-d6ef-4061-8177-a52e88584093</example>
        /// <remarks>
        /// Type: Guid, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = false, Order = 0)]
        public Guid Id { get; set; }

        /// <summary>
        /// De unieke identificatiecode v.d. klant binnen de salon.
        /// </summary>
        /// <example>12345</example>
        /// <remarks>
        /// Type: string, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = false, Order = 1)]
        public string ExternalId { get; set; }

        /// <summary>
        /// Indicator v.h. geslacht.
        /// </summary>
        /// <example>M</example>
        /// <remarks>
        /// Type: char, verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 2)]
        public char IndicatorGender { get; set; }

        /// <summary>
        /// De voornaam v.d. klant.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 3)]
        public string FirstName { get; set; }

        /// <summary>
        /// Het tussenvoegsel v.d. klant.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 4)]
        public string MiddleName { get; set; }

        /// <summary>
        /// De achternaam v.d. klant.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 5)]
        public string LastName { get; set; }

        /// <summary>
        /// De voorletters van de klant.
        /// </summary>
        /// <example>JK</example>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 6)]
        public string Initials { get; set; }

        /// <summary>
        /// De volledige naam.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: JA
        /// </remarks>
        [DataMember(IsRequired = false, Order = 7)]
        public string FullName
        {
            // FirstName is used when present, otherwise Initials. MiddleName is added only when
            // non-blank, e.g. "Jan", "van", "Dijk" give "Jan van Dijk". With FirstName and
            // Initials both empty the result starts with a space.
            get { return (String.IsNullOrWhiteSpace(FirstName) ? Initials + " " : FirstName + " ") + (!String.IsNullOrWhiteSpace(MiddleName) ? MiddleName + " " : "") + LastName; }
            // The assigned value is discarded; the name is always built from its parts.
            set { value = ""; }
        }

        /// <summary>
        /// De straatnaam.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: JA
        /// </remarks>
        [DataMember(IsRequired = true, Order = 8)]
        public string Street { get; set; }

        /// <summary>
        /// Het huisnummer.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: JA
        /// </remarks>
        [DataMember(IsRequired = true, Order = 9)]
        public string HouseNumber { get; set; }

        /// <summary>
        /// De postcode.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: JA
        /// </remarks>
        [DataMember(IsRequired = true, Order = 10)]
        public string Zip { get; set; }

        /// <summary>
        /// De woonplaats.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: JA
        /// </remarks>
        [DataMember(IsRequired = true, Order = 11)]
        public string City { get; set; }

        /// <summary>
        /// Het land.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: JA
        /// </remarks>
        [DataMember(IsRequired = true, Order = 12)]
        public string Country { get; set; }

        /// <summary>
        /// Het e-mail adres.
        /// </summary>
        /// <remarks>
        /// Type: string, verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 13)]
        public string Email { get; set; }

        /// <summary>
        /// Het mobiele telefoonnummer.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 14)]
        public string TelephoneMobile { get; set; }

        /// <summary>
        /// De verjaardag.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 15)]
        public string Birthday { get; set; }

        /// <summary>
        /// De leeftijd.
        /// </summary>
        /// <remarks>
        /// Type: int, verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 16)]
        public int Age { get; set; }

        /// <summary>
        /// Leeftijdsgroep.
        /// </summary>
        /// <remarks>
        /// Type: char?, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 17)]   
        public Char? AgeGroup { get; set; }

        /// <summary>
        /// Classificering uit leeftijdsgroep en geslacht.
        /// </summary>
        public string Classification
        {
            // AgeGroup followed by the lowercased gender, e.g. 'A' and 'M' give "Am". A null
            // AgeGroup adds nothing, leaving only the gender letter.
            get { return AgeGroup.ToString() + IndicatorGender.ToString().ToLower(); }
        }

        /// <summary>
        /// Geeft aan of het toesturen van de mailingen via e-mail of post is toegestaan.
        /// </summary>
        /// <remarks>
        /// Type: bool, verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 18)]
        public bool IsMailingAllowed { get; set; }


        /// <summary>
        /// De lijst met geplande afspraken
        /// </summary>
        /// <remarks>
        /// Type: List<Appointment>, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 19)]
        public List<Appointment> FutureAppointments { get; set; }

        /// <summary>
        /// De card info v.d. Klant.
        /// </summary>
        /// <remarks>
        /// Type: CardInformation, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 20)]
        public CardInformation CardInformation { get; set; }

        /// <summary>
        /// De abonnement info v.d. Klant.
        /// </summary>
        /// <remarks>
        /// Type: list<Subscription>, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 21)]
        public List<Subscription> Subscriptions { get; set; }

        /// <summary>
        /// Het bedrag het aanbetaald is.
        /// </summary>
        /// <remarks>
        /// Type: int, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 22)]
        public int AmountDeposit { get; set; }

        /// <summary>
        /// Het bedrag van het verschuldigde bedrag.
        /// </summary>
        /// <remarks>
        /// Type: int, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 23)]
        public int AmountInvoice { get; set; }

        /// <summary>
        /// Laatste bezoek van de klant.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 24)]
        public string LastVisit { get; set; }

        /// <summary>
        /// Laatste kleuring voor de hele klant
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 25)]
        public string LastColor { get; set; }

        /// <summary>
        /// Laatste permanent v.d. klant.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 26)]
        public string LastPermanent { get; set; }

        /// <summary>
        /// Product dat de klant heeft gekocht.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 27)]
        public string LastProduct { get; set; }

        /// <summary>
        /// Wachtwoord dat de klant gebruikt om in te loggen in de app.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 28)]
        public string Password { get; set; }

        /// <summary>
        /// Geeft de achternaam (zo uitgeschreven voor de selectie op de zoeklijst) weer v.d. klant.
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        public string SearchName
        {
            get
            {
                // Last name first for sorting the search list, e.g. "Dijk, Jan van ". The result
                // always ends in a space.
                return LastName + ", " + (String.IsNullOrWhiteSpace(FirstName) ? Initials + " " : FirstName + " ") + (!String.IsNullOrWhiteSpace(MiddleName) ? MiddleName + " " : "");
            }
            set { value = ""; }
        }

        /// <summary>
        /// Het adres van de klant
        /// </summary>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        public string FullAddress
        {
            // Street and house number only, separated by a space; zip and city are not included.
            get { return Street + " " + HouseNumber; }
        }

        /// <summary>
        /// De kleuring indicator gebaseerd v.d. laatste behandeling van deze klant
        /// </summary>
        /// <remarks>
        /// Type: Color, Verplicht: Nee
        /// </remarks>
        public System.Drawing.Color LastVisitColor
        {
            get
            {
                // Blue marks an unknown last visit: no date, an unparsable date, or the 1900-01-01
                // placeholder date.
                System.Drawing.Color color = System.Drawing.Color.Blue;
                // Assumes ToDateTimeFromISO returns DateTime.MinValue when the text cannot be
                // parsed, which the check below relies on.
                DateTime date = LastVisit.ToDateTimeFromISO();
                if (date != DateTime.MinValue && date != new DateTime(1900, 1, 1))
                    color = GetLastVisitColor(date);

                return color;
            }
        }

        /// <summary>
        /// Geeft de kleur weer gebaseerd op de laatste behandeling van deze klant
        /// </summary>
        /// <param name="dateLastVisit"></param>
        /// <returns></returns>
        private System.Drawing.Color GetLastVisitColor(DateTime dateLastVisit)
        {
            // Only whole days count, so any part of a day is ignored.
            int days = (DateTime.Now - dateLastVisit).Days;
            // The green value drops 3 per day and is clamped to the range 0 to 255, reaching 0 after
            // 85 days.
            int green = 255 - days * 3;
            if (green < 0)
                green = 0;
            else if (green > 255)
                green = 255;

            // The red value rises 3 per day and is clamped to 0 to 255, e.g. 10 days give red
            // 30 and green 225.
            int red = days * 3;
            if (red > 255)
                red = 255;
            else if (red < 0)
                red = 0;

            System.Drawing.Color color = System.Drawing.Color.Blue;

            try
            {
                // Recent visits appear green and older ones red. The arguments are already
                // clamped, so the catch only guards the call.
                color = System.Drawing.Color.FromArgb(red, green, 0);
            }
            catch
            {

            }
            return color;
        }
    }
}
