/*
 * Exercises OfferInstallationChecker directly, using the real EventService, OfferValidatorService
 * and UserHelper, and collecting log output in LogLines. The Check helper first places the offer
 * in both bundle-status dictionaries, so each test can assert whether the checker removed it.
 * Assertions are made against the exact event lines written to the log.
 */
using System;
using System.Collections.Generic;
using OfferServiceBLL.Service;
using Shared.Common.Services;
using Shared.Common.Utilities.Interfaces;
using Shared.DataContracts.OfferServiceBLL.Models;
using Xunit;

namespace Tests
{
    public class OfferInstallationCheckerTests
    {
        private readonly LogLines _log = new LogLines();
        private readonly BundleStatusService _bundleStatus = new BundleStatusService();

        /// <summary>
        /// offerId lets a test ask the checker about an id that is not in the offer list.
        /// </summary>
        private bool Check(OfferInstallData offer, string error, int exitCode, string offerId = null)
        {
            // xUnit creates a new instance of the class for each test, so these Adds never collide
            // with another test's entries.
            _bundleStatus.OffersInstalling.Add(offer.OfferId, "Software");
            _bundleStatus.OffersAccepted.Add(offer.OfferId, "Software");
            using (var checker = new OfferInstallationChecker(offerId ?? offer.OfferId, error, exitCode, new List<OfferInstallData> { offer }, _bundleStatus,
                                                              new EventService(_log), _log, new OfferValidatorService(Setup.ServiceParam(_log)), new UserHelper()))
            {
                return checker.Check();
            }
        }

        [Fact]
        public void Check_VerifiesByTheAddRemoveProgramsEntry()
        {
            var name = Setup.UniqueName();
            Setup.Register(name);

            // Verification succeeds even with exit code 5, because the offer's Add/Remove Programs
            // entry exists.
            Assert.True(Check(new OfferInstallData { OfferId = name, RegistryName = name }, null, 5));

            Assert.Contains($"Event OfferInstallComplete({name}, Software, Verified by registry key from Add/Remove programs. try 1, 5)", _log.Lines);
            Assert.Empty(_bundleStatus.OffersInstalling);
            Assert.Empty(_bundleStatus.OffersAccepted);
        }

        [Fact]
        public void Check_FailsWhenTheExtraFileIsMissing_ReportingTheInstallerErrorWithoutTheUserName()
        {
            var name = Setup.UniqueName();
            Setup.Register(name);
            var offer = new OfferInstallData { OfferId = name, RegistryName = name, DoExtraFileCheck = true, FilesToCheck = new List<string> { name + ".txt" } };

            // The installer error includes the current user name; the expected log line shows it
            // replaced by "<user>".
            Assert.False(Check(offer, $"cannot write to /home/{Environment.UserName}/app", 0));

            Assert.Contains($"Event OfferInstallError({name}, Software, cannot write to /home/<user>/app, 0)", _log.Lines);
            Assert.Empty(_bundleStatus.OffersInstalling);
        }

        [Fact]
        public void Check_OfAnUnknownOfferOnlyWarns()
        {
            // The checker finds no offer with id "unknown", so it only warns and leaves the
            // OffersInstalling entry in place.
            Assert.False(Check(new OfferInstallData { OfferId = "known" }, null, 0, "unknown"));

            Assert.Equal(new[] { "WARNING in OnOfferInstallationFinished , offer is null!" }, _log.Lines);
            Assert.Single(_bundleStatus.OffersInstalling);
        }
    }
}
