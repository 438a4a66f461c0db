/*
 * Describes an offer suite. Initialize receives the bundle configuration, host address, running
 * mode, bundle id and type, user type and the admin-rights flag. The suite is then read for offer
 * data, install data and theme. AllowToShow answers per offer id, and SetLastTimeOfferShown
 * records a showing under a registry name and reports success as a bool.
 */
using OfferServiceBLL.Model;
using System.Collections.Generic;
using System.Xml.Serialization;

using OfferServiceBLL.Interfaces;

using Shared.Common.Enums;
using Shared.Common.Utilities;
using Shared.Common.Utilities.JsonComponent;
using Shared.Common.Utilities.Logging;
using Shared.DataContracts.OfferServiceSDK;
using Shared.DataContracts.BundleStatus;
using Shared.DataContracts.OfferServiceBLL.Interfaces;
using Shared.Common.Services;
using Shared.DataContracts.OfferServiceSDK.Context;
using OfferServiceBLL.Service;

using WebRequestHelper = OfferServiceBLL.Model.WebRequestHelper;
using Shared.DataContracts.OfferServiceBLL.Models;
using Shared.DataContracts.OfferServiceSDK.Interfaces;

namespace OfferServiceBLL.Interfaces
{
    public interface ISuiteService
    {
        /// <summary>
        /// Nullable, so null means no value has been supplied, which is distinct from zero.
        /// </summary>
        int? MaxShown { get; set; }

        string Theme { get; }

        bool SetLastTimeOfferShown(string registryName);
        bool AllowToShow(string offerId);
        List<OfferData> GetOfferData();
        void Initialize(IBundleConfig bundleConfig, string offerServiceHostUri, BundleRunningModeEnum bundleRunningMode, string bundleId,
                        BundleType bundleType, UserTypeEnum userType, bool requireAdminAccessRights);
    
        IEnumerable<OfferInstallData> OfferInstallData { get; }
    }
}
