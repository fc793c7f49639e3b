using System;
using System.Runtime.Serialization;

namespace SalonPortal
{
    /// <summary>
    /// De DataContract voor cardInfo
    /// </summary>
    [DataContract]
    public class CardInformation
    {
        /// <summary>
        /// De omschrijving v.d. kaart.
        /// </summary>
        /// <example>19.04.2021 10 ritten wenkbrauwen wassen en verven</example>
        /// <remarks>
        /// Type: String, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false)]
        public string Description { get; set; }

        /// <summary>
        /// De unieke verzameling v.d. barcode. 
        /// </summary>
        /// <example>100882170066</example>
        /// <remarks>
        /// Type: string, Verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = true)]
        public string Barcode { get; set; }

        /// <summary>
        /// Het aantal punten v.d. kaart.
        /// </summary>
        /// <example>10</example>
        /// <remarks>
        /// Type: int, verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = true)]
        public int Credits { get; set; }

        /// <summary>
        /// De waarde v.d. punten bij verbruik.
        /// </summary>
        /// <example>30</example>
        /// <remarks>
        /// Type: int, verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false)]
        public int CreditsWorth { get; set; }

        /// <summary>
        /// De vervaldatum v.d. kaart.
        /// </summary>
        /// <example>2021-10-31</example>
        /// <remarks>
        /// Type: string, Verplicht: No
        /// </remarks>
        [DataMember(IsRequired = false)]
        public string DateExpire { get; set; }
    }
}
