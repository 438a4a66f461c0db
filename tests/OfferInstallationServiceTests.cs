/*
 * Tests for OfferInstallationService.Install. Each test builds the service with
 * Setup.InstallationService over a LogLines sink, passes a list of OfferInstallData, then checks
 * the returned summary text and the "Event ..." lines written to the log. Accepted offers download
 * the local OfferInstaller.exe through a file URI, and a successful install is checked through the
 * uninstall registry key named after the offer. Fresh names from Setup.UniqueName keep each test's
 * keys apart from those of other tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OfferServiceBLL.Service;
using OfferServiceBLL.WizardFramework;
using Shared.Common.Enums;
using Shared.DataContracts.OfferServiceBLL.Models;
using Xunit;

namespace Tests
{
    public class OfferInstallationServiceTests
    {
        /// <summary>
        /// Builds a shown and accepted offer whose id, registry name and command line are all the
        /// same name, with the local installer as its download; the first test expects the install
        /// to be verified through a registry key of that name.
        /// </summary>
        private static OfferInstallData Accepted(string name) =>
            new OfferInstallData { OfferId = name, RegistryName = name, AllowToShow = true, IsAccepted = true, DownloadUrl = Setup.InstallerUrl, CommandLine = name };

        [Fact]
        public void Install_RunsTheAcceptedOffersInstallerAndVerifiesItByRegistry()
        {
            var log = new LogLines();
            var name = Setup.UniqueName();

            var service = Setup.InstallationService(log, new OfferService(null));
            var result = service.Install(new List<OfferInstallData> { Accepted(name) }, new WizardConfig());

            Assert.Equal($"OfferId {name}: installed, exit code 0", result);
            Assert.Contains($"Event OfferInstallComplete({name}, Software, Verified by registry key from Add/Remove programs. try 1, 0)", log.Lines);
            // A second Install with the same accepted offer must give the identical summary, so an
            // offer already present still reports success with exit code 0.
            Assert.Equal(result, service.Install(new List<OfferInstallData> { Accepted(name) }, new WizardConfig()));
        }

        [Fact]
        public void Install_SendsTheEventOfEachChoice_ReportsAFailedDownload_AndEnablesTheAppEsteemFlow()
        {
            var log = new LogLines();
            var offerService = new OfferService(null);
            var accepted = Accepted("accepted");
            // Pointing the download at a file that does not exist makes the install fail, which
            // the test expects as a BundleInstallError event at the end of the log.
            accepted.DownloadUrl = Setup.InstallerUrl.Replace("OfferInstaller.exe", "missing.exe");
            var offers = new List<OfferInstallData>
            {
                accepted,
                new OfferInstallData { OfferId = "declined", AllowToShow = true, IsAccepted = false, OfferPageIndex = 1 },
                new OfferInstallData { OfferId = "skipAll", AllowToShow = true, IsAccepted = false, SkipAllClicked = true, OfferPageIndex = 2 },
                new OfferInstallData { OfferId = "skipped", AllowToShow = false, OfferRejectionReason = (int)OfferRejectionReason.SkipAll },
                new OfferInstallData { OfferId = "rejected", AllowToShow = false, OfferRejectionReason = (int)OfferRejectionReason.Criteria, RatePredictId = "rp" },
                new OfferInstallData { OfferId = "webPage", AllowToShow = true, IsAccepted = true, OfferInstallType = OfferInstallType.WebPageOffer }
            };
            var wizardConfig = new WizardConfig { SupportAppEsteemFlow = true };

            Setup.InstallationService(log, offerService).Install(offers, wizardConfig);

            var events = log.Lines.Where(l => l.StartsWith("Event ")).ToList();
            // The first seven events come in list order, each ending with the offer's page index.
            // The skip-all click adds a second event, and SetAcceptedOffers lists the accepted
            // ids. The accepted web-page offer adds none of these seven.
            Assert.Equal(new[]
            {
                "Event OfferAccepted(accepted, Software, 0)",
                "Event OfferDeclined(declined, Software, 1)",
                "Event OfferDeclined(skipAll, Software, 2)",
                "Event OfferSkipAll(skipAll, Software, 2, 1)",
                "Event OfferSkipped(skipped, Software, 0)",
                "Event BundleOfferRejected(Criteria, rejected, Software, rp)",
                "Event SetAcceptedOffers(accepted)"
            }, events.Take(7));
            Assert.StartsWith("Event BundleInstallError(", events.Last());
            Assert.EndsWith(", 25)", events.Last());
            Assert.True(wizardConfig.AppEsteemFlowEnable);
            // After Install the offer service holds just the accepted software offer, not the
            // declined, skipped, rejected or web-page entries.
            Assert.Equal(new[] { accepted }, offerService.OfferInstallData);
        }

        [Fact]
        public void Install_StartsInstallLastOffersAfterTheOthersHaveFinished()
        {
            var log = new LogLines();
            var last = Accepted(Setup.UniqueName());
            last.InstallLast = true;
            var first = Accepted(Setup.UniqueName());

            // The InstallLast offer comes first in the list and the wizard config is null, yet the
            // summary must list the other offer first.
            var result = Setup.InstallationService(log, new OfferService(null)).Install(new List<OfferInstallData> { last, first }, null);

            Assert.Equal($"OfferId {first.OfferId}: installed, exit code 0\nOfferId {last.OfferId}: installed, exit code 0", result);
            var lines = log.Lines.ToList();
            // The other offer's install-complete event must be logged before the InstallLast
            // offer's installer returns, so the last offer starts only after the first has
            // finished.
            Assert.True(lines.FindIndex(l => l.StartsWith($"Event OfferInstallComplete({first.OfferId},")) < lines.FindIndex(l => l.StartsWith($"Event OfferExeReturned({last.OfferId},")));
        }
    }
}
