/*
 * Data contract for a suite launcher entry: an id read from the key _id, one offer item typed by
 * its interface, and a ratePredictId value.
 */
using System.Runtime.Serialization;
using Shared.DataContracts.OfferServiceSDK.Interfaces;

namespace OfferServiceBLL.Model
{
    [DataContract]
    public class SuiteLauncherData
    {
        [DataMember(Name = "_id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "OfferItem", EmitDefaultValue = false)]
        public ISuiteOfferItem OfferItem { get; set; }

        [DataMember(Name = "ratePredictId", EmitDefaultValue = false)]
        public string RatePredictId { get; set; }
    }
}
