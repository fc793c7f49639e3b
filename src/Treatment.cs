using System;
using System.Runtime.Serialization;
using Xamarin.Forms;

namespace SalonPortal
{
    /// <summary>
    /// De DataContract voor een behandeling.
    /// </summary>
    public class Treatment
    {
        /// <summary>
        /// Not a data member, so it is not serialized; the class also lacks [DataContract], so the
        /// DataMember attributes only apply under serializers that honour them.
        /// </summary>
        public Guid _idPromotion { get; set; }

        /// <summary>
        /// De unieke identificatiecode van de behandeling.
        /// </summary>
        /// <example>2f34493b-d6ef-4061-8177-a52e88584093</example>
        /// <remarks>
        /// Type: Guid, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 0)]
        public Guid Id { get; set; }

        /// <summary>
        /// EmitDefaultValue = false leaves null or Guid.Empty out of the output entirely instead of
        /// writing a default.
        /// </summary>
        [DataMember(IsRequired = false, Order = 1, EmitDefaultValue = false)]
        public string DateTime { get; set; } = null;

        /// <summary>
        /// Required yet not emitted when empty: serializing with IdBranch left at Guid.Empty
        /// produces a contract where this member is missing.
        /// </summary>
        [DataMember(IsRequired = true, Order = 2, EmitDefaultValue = false)]
        public Guid IdBranch { get; set; } = Guid.Empty;

        [DataMember(IsRequired = false, Order = 3, EmitDefaultValue = false)]
        public Guid IdCustomer { get; set; } = Guid.Empty;

        [DataMember(IsRequired = false, Order = 4, EmitDefaultValue = false)]
        public Guid IdTreatment { get; set; } = Guid.Empty;

        /// <summary>
        /// De code zoals deze was samengesteld.
        /// </summary>
        /// <example>P001</example> 
        /// <remarks> 
        /// Type: string, Verplicht: Ja
        /// </remarks> 
        [DataMember(IsRequired = true, Order = 5)]
        public string Code { get; set; }

        /// <summary>
        /// De volgordesortering v.d. sorteringscode.
        /// </summary>
        /// <example>500</example>
        /// <remarks>
        /// Type: int, verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 6)]
        public int CodeSort { get; set; }

        /// <summary>
        /// De omschrijving zoals deze was samengesteld.
        /// </summary>
        /// <example>knippen</example>
        /// <remarks>
        /// Type: string, verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 7)]
        public string Description { get; set; }

        /// <summary>
        /// De omschrijving v.d. hoofdcategorie waar deze behandeling onder valt.
        /// </summary>
        /// <example>Knippen dames</example>
        /// <remarks>
        /// Type: string, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 9)]
        public string Category { get; set; }

        /// <summary>
        /// De indicator van het geslacht.
        /// </summary>
        /// <example>F</example>
        /// <remarks>
        /// Type: char, verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 10)]
        public char IndicatorGender { get; set; }

        /// <summary>
        /// Indicator van haarvoorkomen.
        /// </summary>
        /// <example>L = Lang, M = Middel, K = Kort</example>
        /// <remarks>
        /// Type: char?, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 11, EmitDefaultValue = false)]
        public char? IndicatorHairlength { get; set; }

        /// <summary>
        /// De sorteringscode voor het tonen van de categorie.
        /// </summary>
        /// <example>500</example>
        /// <remarks>
        /// Type: int, Verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true, Order = 12)]
        public int Sequence { get; set; }

        /// <summary>
        /// De prijs.
        /// </summary>
        /// <example>40</example>
        /// <remarks>
        /// Type: int, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 13)]
        public int Price { get; set; }

        /// <summary>
        /// De duratie in minuten.
        /// </summary>
        /// <example>30</example>
        /// <remarks>
        /// Type: int, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 14)]
        public int Minutes { get; set; }

        /// <summary>
        /// De duratie als tekst.
        /// </summary>
        /// <example>30 minuten.</example>
        /// <remarks>
        /// Type: string, Verplicht: Ja
        /// </remarks>
        public string Duration
        {
            get
            {
                // Minutes over 60 carry into hours, e.g. 90 gives 1 hour and 30 minutes.
                TimeSpan ts = new TimeSpan(0, this.Minutes, 0);
                if (ts.TotalMinutes < 60.00)
                    return this.Minutes.ToString() + " minuten.";
                else
                {
                    // Whole hours drop the minutes part, e.g. 120 gives "2 uur.". Hours stays
                    // under 24, so durations of a day or more lose the days.
                    if (ts.Minutes == 0)
                        return ts.Hours.ToString() + " uur.";
                    else
                        return ts.Hours.ToString() + " uur en " + ts.Minutes.ToString() + " minuten.";
                }
            }
        }

        /// <summary>
        /// Aantal punten dat wenkbrauwen verven op de kaart kost
        /// </summary>
        /// <example>1</example>
        /// <remarks>
        /// Type: int, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 15, EmitDefaultValue = false)]
        public int Number { get; set; } = 0;

        /// <summary>
        /// Het totale bruto bedrag
        /// </summary>
        /// <example>1</example>
        /// <remarks>
        /// Type: int, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 16, EmitDefaultValue = false)]
        public int AmountGrossTotal { get; set; } = 0;

        /// <summary>
        /// Het totale netto bedrag
        /// </summary>
        /// <example>1</example>
        /// <remarks>
        /// Type: int, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 17, EmitDefaultValue = false)]
        public int AmountNetTotal { get; set; } = 0;

        /// <summary>
        /// Het bedrag het aanbetaald is.
        /// </summary>
        /// <example>1</example>
        /// <remarks>
        /// Type: int, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false, Order = 18, EmitDefaultValue = false)]
        public int AmountDeposit { get; set; } = 0;

        /// <summary>
        /// De bijbehorende promotie.
        /// </summary>
        /// <remarks>
        /// Type: Treatment, Verplicht: Nee
        /// </remarks> 
        [DataMember(IsRequired = false, Order = 19, EmitDefaultValue = false)]
        public Treatment Promotion { get; set; } = null;
    }
}
