using System.Collections.Generic;

using Shared.Common.Enums;
using Shared.DataContracts.OfferServiceBLL.Models;

namespace OfferServiceBLL.Interfaces
{
    /// <summary>
    /// Loads offers from the offer server and decides which offers may be shown.
    /// </summary>
    public interface IOfferService
    {
        /// <summary>
        /// Nullable, so null (no limit) can be told apart from a limit of zero.
        /// </summary>
        int? MaxShown { get; set; }

        IEnumerable<OfferInstallData> OfferInstallData { get; }

        List<OfferData> GetOfferData();

        bool SetLastTimeOfferShown(string registryName);

        void SetOfferInstallData(List<OfferInstallData> offersInstallData);

        void Initialize(string offerServiceHostUri, string bundleId, BundleType bundleType, UserTypeEnum userType, bool requireAdminAccessRights);
    }
}
