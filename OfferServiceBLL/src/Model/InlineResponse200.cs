using System.Runtime.Serialization;
using System.Collections.Generic;
using Microsoft.Win32;
using Shared.DataContracts.OfferServiceSDK.Interfaces;

namespace OfferServiceBLL.Model 
{
    /// <summary>
    /// Data contract for one offer response. Null members are omitted when serializing because
    /// EmitDefaultValue is false.
    /// </summary>
    [DataContract]
    public class InlineResponse200 {
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name="_id", EmitDefaultValue = false)]
        public string Id { get; set; }
        /// <summary>
        /// Gets or Sets Postbacks
        /// </summary>
        [DataMember(Name="Postbacks", EmitDefaultValue = false)]
        public List<IPostback> Postbacks { get; set; }
        /// <summary>
        /// Gets or Sets OfferDetail
        /// </summary>
        [DataMember(Name="OfferDetail", EmitDefaultValue = false)]
        public OfferDetail OfferDetail { get; set; }
    }
}
