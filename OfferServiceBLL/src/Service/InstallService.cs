/*
 * Installs one accepted offer. It records the offer in the bundle status's OffersInstalling,
 * downloads the installer into the temp folder, and runs it with the offer's command line,
 * capturing its exit code and error text. It then hands the offer id, the error text and the exit
 * code to an OfferInstallationChecker, together with the whole offer list and the shared services,
 * and returns a one-line summary of the checker's verdict.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OfferServiceBLL.Interfaces;
using Shared.Common.Services;
using Shared.Common.Utilities.Interfaces;
using Shared.Common.Utilities.Logging;
using Shared.DataContracts.OfferServiceBLL.Models;

namespace OfferServiceBLL.Service
{
    /// <summary>
    /// Downloads and runs one offer's installer, then verifies the install.
    /// </summary>
    public class InstallService
    {
        /// <summary>
        /// The full list of offers for this run, passed on to the checker, which looks the
        /// installed offer up in it by id; an id missing from the list makes the check fail with
        /// only a warning (see the tests).
        /// </summary>
        private readonly List<OfferInstallData> _offersInstallData;
        private readonly IEventService _eventService;
        private readonly ILogWriter _logWriter;
        private readonly IBundleStatusService _bundleStatusService;
        private readonly IIOExtensions _ioExtensions;
        private readonly IOfferValidatorService _offerValidatorService;
        private readonly IUserHelper _userHelper;
        private readonly IWebExtensions _webExtensions;

        public InstallService(List<OfferInstallData> offersInstallData, IEventService eventService, IExceptionHandler exceptionHandler, ILogWriter logWriter, IBundleStatusService bundleStatusService, IIOExtensions ioExtensions, IOfferValidatorService offerValidatorService, IUserHelper userHelper, IWebExtensions webExtensions)
        {
            _offersInstallData = offersInstallData;
            _eventService = eventService;
            _logWriter = logWriter;
            _bundleStatusService = bundleStatusService;
            _ioExtensions = ioExtensions;
            _offerValidatorService = offerValidatorService;
            _userHelper = userHelper;
            _webExtensions = webExtensions;
        }

        /// <summary>
        /// The installer is saved in the temp folder under the offer id, so offers that share an
        /// installer do not overwrite each other. A failed download throws.
        /// </summary>
        public string Install(OfferInstallData offerInstallData)
        {
            // IDictionary.Add throws ArgumentException for a key that is already present, so the
            // same offer id can only be added again once the checker has removed it; the tests
            // show the checker removing it whether verification succeeds or fails.
            _bundleStatusService.OffersInstalling.Add(offerInstallData.OfferId, offerInstallData.OfferType.ToString());
            var filePath = Path.Combine(Path.GetTempPath(), offerInstallData.OfferId + "_" + Path.GetFileName(new Uri(offerInstallData.DownloadUrl).LocalPath));
            _webExtensions.DownloadFile(offerInstallData.DownloadUrl, filePath);
            // The error text captured here is what the checker reports when verification fails,
            // after stripping the user name from it.
            var exitCode = _ioExtensions.RunProcess(filePath, offerInstallData.CommandLine, out var error);

            // The checker is disposed as soon as Check returns, so it serves this single offer
            // only.
            using (var checker = new OfferInstallationChecker(offerInstallData.OfferId, error, exitCode, _offersInstallData, _bundleStatusService, _eventService, _logWriter, _offerValidatorService, _userHelper))
            {
                // For example: "OfferId 42: installed, exit code 0". A non-zero exit code can
                // still read "installed", because the checker can verify the install by its
                // registry entry (see the tests).
                return $"OfferId {offerInstallData.OfferId}: {(checker.Check() ? "installed" : "not installed")}, exit code {exitCode}";
            }
        }
    }
}
