using System;
using System.Runtime.Serialization;

namespace SalonPortal
{
    /// <summary>
    /// De DataContract voor abonnement.
    /// </summary>
    [DataContract]
    public class Subscription
    {
        /// <summary>
        /// De omschrijving v.h. abonnement.
        /// </summary>
        /// <example>10 ritten wenkbrauwen wassen en verven</example>
        /// <remarks>
        /// Type: string, verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true)]
        public string Description { get; set; }

        /// <summary>
        /// Het aantal ritten waarvoor het abonnement is gekocht.
        /// </summary>
        /// <example>10</example>
        /// <remarks>
        /// Type: int, verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true)]
        public int Bought { get; set; }

        /// <summary>
        /// Het aantal ritten dat hierop is verbruikt.
        /// </summary>
        /// <example>5</example>
        /// <remarks>
        /// Type: int, verplicht: Nee
        /// </remarks>
        [DataMember(IsRequired = false)]
        public int Consumed { get; set; }

        /// <summary>
        /// De vervaldatum van het abonnement.
        /// </summary>
        /// <example>2022-08-01</example>
        /// <remarks>
        /// Type: string, verplicht: Ja
        /// </remarks>
        [DataMember(IsRequired = true)]
        public string DateExpire { get; set; }
    }
}
