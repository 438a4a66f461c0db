/*
 * Holds the installation details for one offer as a data contract: download address, command line,
 * and optional follow-up file checks with a delay. Members left at their defaults (null, false or
 * zero) are omitted when serialized.
 */
#region Using Directives

using System.Collections.Generic;
using System.Runtime.Serialization;

using Shared.Common.Utilities;

#endregion

namespace OfferServiceBLL.Model
{
    [DataContract]
    public class OfferDetail
    {
        private List<string> _filesToCheck = new List<string>();

        [DataMember(Name = "offerDetailStr", EmitDefaultValue = false)]
        public string OfferDetailStr { get; set; }

        [DataMember(Name = "offerDataStr", EmitDefaultValue = false)]
        public string OfferDataStr { get; set; }

        [DataMember(Name = "downloadUrl", EmitDefaultValue = false)]
        public string DownloadUrl { get; set; }

        [DataMember(Name = "commandLine", EmitDefaultValue = false)]
        public string CommandLine { get; set; }

        [DataMember(Name = "doExtraFileCheck", EmitDefaultValue = false)]
        public bool DoExtraFileCheck { get; set; }

        /// <summary>
        /// Serialized under the singular key fileToCheck. Assigning a list stores whatever
        /// PathHelper.ParseFilePaths returns for it, and the backing field starts as an empty list.
        /// </summary>
        [DataMember(Name = "fileToCheck", EmitDefaultValue = false)]
        public List<string> FilesToCheck
        {
            get { return _filesToCheck; }

            set { _filesToCheck = PathHelper.ParseFilePaths(value); }
        }

        [DataMember(Name = "fileCheckDelay", EmitDefaultValue = false)]
        public int FileCheckDelay { get; set; }
    }
}
