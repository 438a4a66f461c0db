/*
 * Data contract for a suite response. It carries shown and accepted limits, country, group, a
 * selectable flag, theme, launcher, install id and the offer list. Members left unset are omitted
 * on serialization.
 */
#region Using Directives

using System.Collections.Generic;
using System.Runtime.Serialization;
using Shared.DataContracts.OfferServiceSDK.Context;

#endregion

namespace OfferServiceBLL.Model
{
    [DataContract]
    public class SuiteResponseData
    {
        /// <summary>
        /// Nullable, so an absent limit reads as null rather than zero.
        /// </summary>
        [DataMember(Name = "maxShown", EmitDefaultValue = false)]
        public int? MaxShown { get; set; }

        [DataMember(Name = "maxAccepted", EmitDefaultValue = false)]
        public int? MaxAccepted { get; set; }

        /// <summary>
        /// Bound to the JSON key country2, not country.
        /// </summary>
        [DataMember(Name = "country2", EmitDefaultValue = false)]
        public string Country { get; set; }

        [DataMember(Name = "suiteGroup", EmitDefaultValue = false)]
        public string SuiteGroup { get; set; }

        [DataMember(Name = "isSelectable", EmitDefaultValue = false)]
        public bool IsSelectable { get; set; }

        [DataMember(Name = "theme", EmitDefaultValue = false)]
        public SuiteThemeData Theme { get; set; }

        [DataMember(Name = "suiteLauncher", EmitDefaultValue = false)]
        public SuiteLauncherData SuiteLauncher { get; set; }

        [DataMember(Name = "installId", EmitDefaultValue = false)]
        public string InstallId { get; set; }

        /// <summary>
        /// Starts as an empty list, so a newly constructed object already has an offer list to
        /// iterate.
        /// </summary>
        [DataMember(Name = "offers", EmitDefaultValue = false)]
        public List<SuiteResponseDataOfferItems> OfferItems { get; set; } = new List<SuiteResponseDataOfferItems>();
    }
}
