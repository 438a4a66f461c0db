/*
 * Declares the yes/no checks that decide whether an offer qualifies. They cover combined criteria
 * for a bundle and user, a re-show delay tied to a registry name, a template format match,
 * admin-only restriction, registry presence and whether the offer is already installed.
 */
using OfferServiceBLL.Model;

namespace OfferServiceBLL.Interfaces
{
    using Shared.Common.Enums;
    using Shared.Common.Extensions;
    using Shared.DataContracts.OfferServiceBLL.Interfaces;

    public interface IOfferValidatorService
    {
        bool IsSatisfyCriteria(IOfferData offerData, BundleType bundleType, UserTypeEnum userType, bool requireAdminAccessRights);
        bool IsSatisfyReShowDelay(int reShowDelay, string reShowDelayType, string registryName);
        bool IsSatisfyOfferTemplateFormat(string input, string pattern, OfferTemplateFormat format);
        bool IsSatisfyAdminOnly(bool adminOnly, UserTypeEnum userType);
        bool IsSatisfyInRegistry(string registryKey);
        bool IsOfferInstalled(string offerVerificationParam);
    }
}
