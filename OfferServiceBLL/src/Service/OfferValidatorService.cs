using System;
using System.Globalization;
using System.Text.RegularExpressions;
using OfferServiceBLL.Interfaces;
using Shared.Common.Enums;
using Shared.Common.Extensions;
using Shared.DataContracts.OfferServiceBLL.Interfaces;

namespace OfferServiceBLL.Service
{
    /// <summary>
    /// Decides whether an offer may be shown, from the user type, the registry and the time the
    /// offer was last shown.
    /// </summary>
    public class OfferValidatorService : IOfferValidatorService
    {
        private const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\";

        private readonly IServiceParam _serviceParam;

        public OfferValidatorService(IServiceParam serviceParam)
        {
            _serviceParam = serviceParam;
        }

        /// <summary>
        /// A bundle that requires admin rights runs as admin, so admin-only offers pass there.
        /// </summary>
        public bool IsSatisfyCriteria(IOfferData offerData, BundleType bundleType, UserTypeEnum userType, bool requireAdminAccessRights)
        {
            return IsSatisfyAdminOnly(offerData.AdminOnly, requireAdminAccessRights ? UserTypeEnum.Admin : userType)
                   && IsSatisfyInRegistry(offerData.RegistryKey)
                   && IsSatisfyReShowDelay(offerData.ReShowDelay, offerData.ReShowDelayType, offerData.RegistryName)
                   && !IsOfferInstalled(offerData.RegistryName);
        }

        /// <summary>
        /// The delay counts in "Minutes", "Hours", or else days, from the time that
        /// OfferService.SetLastTimeOfferShown stored.
        /// </summary>
        public bool IsSatisfyReShowDelay(int reShowDelay, string reShowDelayType, string registryName)
        {
            var lastShown = reShowDelay > 0 ? _serviceParam.RegistryHelper.GetValue(OfferService.LastTimeOfferShownKey, registryName) : null;
            if (string.IsNullOrEmpty(lastShown))
            {
                return true;
            }

            var delay = reShowDelayType == "Minutes" ? TimeSpan.FromMinutes(reShowDelay)
                      : reShowDelayType == "Hours" ? TimeSpan.FromHours(reShowDelay)
                      : TimeSpan.FromDays(reShowDelay);
            return _serviceParam.DateTimeProvider.Now - DateTime.Parse(lastShown, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) >= delay;
        }

        public bool IsSatisfyOfferTemplateFormat(string input, string pattern, OfferTemplateFormat format)
        {
            return format == OfferTemplateFormat.Regex
                ? Regex.IsMatch(input, pattern)
                : string.Equals(input, pattern, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsSatisfyAdminOnly(bool adminOnly, UserTypeEnum userType)
        {
            return !adminOnly || userType == UserTypeEnum.Admin;
        }

        public bool IsSatisfyInRegistry(string registryKey)
        {
            return string.IsNullOrEmpty(registryKey) || _serviceParam.RegistryHelper.KeyExists(registryKey);
        }

        /// <summary>
        /// Looks for the offer's Add/Remove Programs entry, for all users and for this user.
        /// </summary>
        public bool IsOfferInstalled(string offerVerificationParam)
        {
            return !string.IsNullOrEmpty(offerVerificationParam)
                   && (_serviceParam.RegistryHelper.KeyExists(@"HKEY_LOCAL_MACHINE\" + UninstallKey + offerVerificationParam)
                       || _serviceParam.RegistryHelper.KeyExists(@"HKEY_CURRENT_USER\" + UninstallKey + offerVerificationParam));
        }
    }
}
