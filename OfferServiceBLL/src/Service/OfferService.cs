/*
 * Fetches this bundle's offers from the offer server and turns each one into two parallel records:
 * an OfferData taken from the JSON string embedded in the offer, and an OfferInstallData that
 * carries the show decision and the download details. Each call to Initialize replaces both lists.
 * Callers then read OfferInstallData and set answer flags on those same objects before handing
 * them to the installation. SetLastTimeOfferShown writes the registry timestamp that
 * OfferValidatorService.IsSatisfyReShowDelay later reads to enforce re-show delays.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using OfferServiceBLL.Interfaces;
using OfferServiceBLL.Model;
using Shared.Common.Enums;
using Shared.Common.Utilities.JsonComponent;
using Shared.DataContracts.OfferServiceBLL.Models;

namespace OfferServiceBLL.Service
{
    /// <summary>
    /// Loads the offers from the offer server and decides which of them are shown.
    /// </summary>
    public class OfferService : IOfferService
    {
        /// <summary>
        /// A full path that includes the hive; the value name under this key is the offer's
        /// RegistryName, and its data is the time the offer was last shown.
        /// </summary>
        internal const string LastTimeOfferShownKey = @"HKEY_CURRENT_USER\Software\OfferServiceBLL\LastTimeOfferShown";

        /// <summary>
        /// Made once per run and sent with every request to the offer server.
        /// </summary>
        private static readonly string InstallId = Guid.NewGuid().ToString();

        /// <summary>
        /// Only RegistryHelper, DateTimeProvider, WebRequestHelper, LogWriter and
        /// OfferValidatorService are read in this class.
        /// </summary>
        private readonly IOfferServiceParam _offerServiceParam;
        /// <summary>
        /// Holds one entry per server offer, in the same order as _offerInstallData.
        /// </summary>
        private List<OfferData> _offerData = new List<OfferData>();
        private List<OfferInstallData> _offerInstallData = new List<OfferInstallData>();

        public OfferService(IOfferServiceParam offerServiceParam)
        {
            _offerServiceParam = offerServiceParam;
        }

        /// <summary>
        /// The comparison shown &gt;= MaxShown is false when MaxShown is null, so null lets every
        /// offer that passes its criteria be shown.
        /// </summary>
        public int? MaxShown { get; set; }

        /// <summary>
        /// This exposes the live list rather than a copy, so flags that callers set on its items
        /// change the objects this service holds.
        /// </summary>
        public IEnumerable<OfferInstallData> OfferInstallData => _offerInstallData;

        /// <summary>
        /// The same objects on every call, so their HasBeen... flags last between installs.
        /// </summary>
        public List<OfferData> GetOfferData() => _offerData;

        public bool SetLastTimeOfferShown(string registryName)
        {
            // The "o" format round-trips, including the offset of a local time, which matches the
            // RoundtripKind parse in IsSatisfyReShowDelay.
            _offerServiceParam.RegistryHelper.SetValue(LastTimeOfferShownKey, registryName, _offerServiceParam.DateTimeProvider.Now.ToString("o", CultureInfo.InvariantCulture));
            // Returns true whenever SetValue returns; a registry failure surfaces as an exception
            // instead of false.
            return true;
        }

        public void SetOfferInstallData(List<OfferInstallData> offersInstallData)
        {
            // Stores the caller's list itself, so later reads of OfferInstallData return that same
            // list.
            _offerInstallData = offersInstallData;
        }

        /// <summary>
        /// Offers are shown in the server's order while fewer than MaxShown are shown (null: no
        /// limit) and the offer meets its criteria. An unreachable server leaves no offers.
        /// </summary>
        public void Initialize(string offerServiceHostUri, string bundleId, BundleType bundleType, UserTypeEnum userType, bool requireAdminAccessRights)
        {
            // The lists are reset before the request, so an unreachable server leaves them empty
            // and a repeated call does not append to earlier results.
            _offerData = new List<OfferData>();
            _offerInstallData = new List<OfferInstallData>();
            List<InlineResponse200> offers;
            try
            {
                // The bundle id is URL-escaped so that characters such as '&' or spaces cannot
                // alter the query string.
                offers = _offerServiceParam.WebRequestHelper.SendWebRequest<List<InlineResponse200>>(offerServiceHostUri, "api", WebRequestHelper.Method.GET, "offers", "bundleId=" + Uri.EscapeDataString(bundleId), 30000, InstallId).WebData.Data;
            }
            catch (WebException ex)
            {
                // Only WebException is caught here; a malformed response or bad offer JSON
                // propagates to the caller.
                _offerServiceParam.LogWriter.Warning($"Offer server {offerServiceHostUri} cannot be reached, no offers: {ex.Message}");
                return;
            }

            foreach (var offer in offers)
            {
                var offerData = SimpleJson.DeserializeObject<OfferData>(offer.OfferDetail.OfferDataStr);
                // The server's id overrides any OfferId inside the embedded JSON.
                offerData.OfferId = offer.Id;
                // This counts only earlier offers, because the current one has not been added yet;
                // it is also used as the offer's page index. With MaxShown 2 and offers A, B
                // (fails criteria), C, D: A gets index 0 and None, B gets 1 and Criteria, C gets 1
                // and None, and D gets 2 and MaxShown.
                var shown = _offerInstallData.Count(o => o.AllowToShow == true);
                // Criteria are checked first, so an offer that fails both its criteria and the
                // limit is recorded as Criteria.
                var rejectionReason = !_offerServiceParam.OfferValidatorService.IsSatisfyCriteria(offerData, bundleType, userType, requireAdminAccessRights) ? OfferRejectionReason.Criteria
                                    : shown >= MaxShown ? OfferRejectionReason.MaxShown
                                    : OfferRejectionReason.None;
                _offerData.Add(offerData);
                _offerInstallData.Add(new OfferInstallData
                {
                    OfferId = offerData.OfferId,
                    OfferType = offerData.OfferType,
                    OfferInstallType = offerData.OfferInstallType,
                    OfferPageIndex = shown,
                    RegistryName = offerData.RegistryName,
                    ShowOnceEachDays = offerData.ShowOnceEachDays,
                    ReShowDelay = offerData.ReShowDelay,
                    InstallLast = offerData.InstallLast,
                    RatePredictId = offerData.RatePredictId,
                    AllowToShow = rejectionReason == OfferRejectionReason.None,
                    OfferRejectionReason = (int)rejectionReason,
                    DownloadUrl = offer.OfferDetail.DownloadUrl,
                    CommandLine = offer.OfferDetail.CommandLine,
                    DoExtraFileCheck = offer.OfferDetail.DoExtraFileCheck,
                    FilesToCheck = offer.OfferDetail.FilesToCheck,
                    FileCheckDelay = offer.OfferDetail.FileCheckDelay
                });
            }
        }
    }
}
