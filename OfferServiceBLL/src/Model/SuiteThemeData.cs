/*
 * Data contract holding a suite theme's template string, omitted when null.
 */
using System.Runtime.Serialization;

namespace OfferServiceBLL.Model
{
    [DataContract]
    public class SuiteThemeData
    {
        [DataMember(Name = "template", EmitDefaultValue = false)]
        public string Template { get; set; }
    }
}
