/*
 * Integration tests that run the offer server and setup executables from the test output folder
 * and call OfferService, the installation service and WebRequestHelper over real HTTP.
 * OfferServerFixture starts the server once for the class, waits for its first output line and
 * kills it on dispose. Before each test, the constructor clears the sample offers' uninstall keys
 * and the OfferServiceBLL registry key so earlier runs do not carry over. OfferService(maxShown)
 * builds a service that writes to the test log, and Initialize fills its OfferInstallData from the
 * server's answer.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using OfferServiceBLL.Model;
using OfferServiceBLL.Service;
using OfferServiceBLL.WizardFramework;
using Shared.Common.Enums;
using Shared.Common.Services;
using Shared.Common.Utilities.Interfaces;
using Shared.DataContracts.OfferServiceBLL.Models;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the stand-in offer server on the address in the setup's App.config, with the sample
    /// offers as if none of them had been installed or shown yet.
    /// </summary>
    public class OfferServerFixture : IDisposable
    {
        /// <summary>
        /// The address is read from the setup executable's own config file, so the server, the
        /// setup process and the tests all use the same host.
        /// </summary>
        public string HostUri { get; } = ConfigurationManager.OpenExeConfiguration(Path.Combine(Setup.Folder, "GALLAREN.exe")).AppSettings.Settings["OfferServiceHostUri"].Value;

        private readonly Process _server;

        public OfferServerFixture()
        {
            _server = Process.Start(new ProcessStartInfo(Path.Combine(Setup.Folder, "OfferServer.exe"), HostUri + "/") { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the server prints its first line, so tests do not start while the
            // process has written nothing yet.
            _server.StandardOutput.ReadLine();
        }

        public static void ResetSampleOffers()
        {
            foreach (var name in new[] { "SampleBrowser", "SampleCleaner", "SampleTuner" })
            {
                // Passing false means a missing key is skipped without an exception, which is the
                // usual case on a first run.
                Registry.CurrentUser.DeleteSubKeyTree(Setup.UninstallKey + name, false);
            }
            // Clearing this key removes what the offer service stored about earlier runs, so one
            // test's choices cannot affect the next.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\OfferServiceBLL", false);
        }

        public void Dispose() => _server.Kill();
    }

    public class OfferServerTests : IClassFixture<OfferServerFixture>
    {
        private readonly OfferServerFixture _server;
        private readonly LogLines _log = new LogLines();

        public OfferServerTests(OfferServerFixture server)
        {
            _server = server;
            // Runs before every test, because xUnit creates a new test class instance per test
            // while the fixture is shared by all of them.
            OfferServerFixture.ResetSampleOffers();
        }

        private OfferService OfferService(int? maxShown)
        {
            // The same _log goes to the service and to its EventService, so both warnings and
            // event lines end up in one queue for the asserts.
            var offerService = new OfferService(new OfferServiceParam(new RegistryHelper(), _log, null, null, null, null, new EventService(_log), new DateTimeProvider(), null,
                                                                      new OfferValidatorService(Setup.ServiceParam(_log)), new WebRequestHelper(), null, null, new BundleStatusService(), null));
            // MaxShown caps how many offers may be shown; null leaves them uncapped, as the second
            // half of the Initialize test shows.
            offerService.MaxShown = maxShown;
            return offerService;
        }

        [Fact]
        public void Setup_AsksTheUser_InstallsTheAcceptedOffer_AndReportsTheDeclinedOne()
        {
            var setup = Process.Start(new ProcessStartInfo(Path.Combine(Setup.Folder, "GALLAREN.exe")) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            // Answers yes to the first offer prompt and no to the second; closing the input lets
            // the setup reach the end of its input instead of waiting for more.
            setup.StandardInput.Write("y\nn\n");
            setup.StandardInput.Close();
            var output = setup.StandardOutput.ReadToEnd();
            setup.WaitForExit();

            Assert.Contains("Install offer offer-1 (SampleBrowser)?", output);
            Assert.Contains("Event OfferAccepted(offer-1, Software, 0)", output);
            Assert.Contains("Event OfferDeclined(offer-2, Software, 1)", output);
            Assert.Contains("OfferId offer-1: installed, exit code 0", output);
            Assert.NotNull(Registry.CurrentUser.OpenSubKey(Setup.UninstallKey + "SampleBrowser"));
        }

        [Fact]
        public void Initialize_BuildsTheOffersFromTheServersAnswer_RejectingByCriteriaAndBeyondMaxShown()
        {
            var offerService = OfferService(2);

            offerService.Initialize(_server.HostUri, "GALLAREN", BundleType.Standard, UserTypeEnum.Standard, false);

            var offers = offerService.OfferInstallData.ToList();
            // The server answers with four offers in this order, and GetOfferData keeps all of
            // them even though only two may be shown.
            Assert.Equal(new[] { "offer-1", "offer-2", "offer-3", "offer-4" }, offerService.GetOfferData().Select(o => o.OfferId));
            Assert.Equal(new bool?[] { true, true, false, false }, offers.Select(o => o.AllowToShow));
            // With MaxShown 2, offer-1 and offer-2 are allowed with reason 0. Offer-3 fails the
            // criteria, and offer-4 would be the third shown offer, so it is rejected as MaxShown.
            Assert.Equal(new[] { 0, 0, (int)OfferRejectionReason.Criteria, (int)OfferRejectionReason.MaxShown }, offers.Select(o => o.OfferRejectionReason));
            Assert.Equal(1, offers[1].OfferPageIndex);
            // The download URL is the host address joined with the installer name, and the command
            // line comes from the offer's details.
            Assert.Equal(_server.HostUri + "/OfferInstaller.exe", offers[0].DownloadUrl);
            Assert.Equal("SampleBrowser", offers[0].CommandLine);
            Assert.True(offers[1].InstallLast && offers[1].DoExtraFileCheck);
            Assert.Equal(new[] { "SampleCleaner.txt" }, offers[1].FilesToCheck);
            Assert.Equal(5, offers[1].FileCheckDelay);

            offerService = OfferService(null);
            offerService.Initialize(_server.HostUri, "GALLAREN", BundleType.Standard, UserTypeEnum.Standard, false);
            // Without a cap offer-4 is shown too, giving three allowed offers, while offer-3 stays
            // rejected by criteria.
            Assert.Equal(3, offerService.OfferInstallData.Count(o => o.AllowToShow == true));
        }

        [Fact]
        public void Initialize_WithTheServerUnreachable_WarnsAndHasNoOffers()
        {
            var offerService = OfferService(2);

            // The test relies on nothing answering at port 1 on the loopback address; Initialize
            // must then log exactly one warning and leave the list empty.
            offerService.Initialize("http://127.0.0.1:1", "GALLAREN", BundleType.Standard, UserTypeEnum.Standard, false);

            Assert.Empty(offerService.OfferInstallData);
            Assert.StartsWith("WARNING Offer server http://127.0.0.1:1 cannot be reached", Assert.Single(_log.Lines));
        }

        [Fact]
        public void OfferData_RemembersEachChoice_SoAnotherInstallDoesNotReportItAgain()
        {
            var offerService = OfferService(2);
            offerService.Initialize(_server.HostUri, "GALLAREN", BundleType.Standard, UserTypeEnum.Standard, false);
            var declined = offerService.OfferInstallData.Where(o => o.OfferId == "offer-2").ToList();
            declined[0].IsAccepted = false;

            var installationService = Setup.InstallationService(_log, offerService);
            // Installing the same declined offer twice must still log the OfferDeclined event only
            // once.
            installationService.Install(declined, new WizardConfig());
            installationService.Install(declined, new WizardConfig());

            Assert.Single(_log.Lines, "Event OfferDeclined(offer-2, Software, 1)");
        }

        [Fact]
        public void SendWebRequest_Get_GivesTheTypedDataAndStatusCode()
        {
            var response = new WebRequestHelper().SendWebRequest<List<InlineResponse200>>(_server.HostUri, "api", WebRequestHelper.Method.GET, "offers", "bundleId=GALLAREN", 5000, "install-1");

            Assert.Equal(HttpStatusCode.OK, response.ResponseStatusCode);
            Assert.Equal("offer-1", response.WebData.Data[0].Id);
            Assert.Equal("SampleBrowser", response.WebData.Data[0].OfferDetail.CommandLine);
            Assert.StartsWith("[", response.WebData.Json);
        }

        [Fact]
        public async Task SendWebRequest_Post_SendsTheContentAsJsonWithTheInstallId()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8732/");
            listener.Start();
            // The listener serves one request on a background task. It returns a line holding the
            // method, path with query, installid header, content type and body, so one assert
            // checks the whole request.
            var received = Task.Run(() =>
            {
                var context = listener.GetContext();
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                var answer = Encoding.UTF8.GetBytes("{\"_id\":\"saved\"}");
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
                return $"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} {context.Request.Headers["installid"]} {context.Request.ContentType} {body}";
            });

            var response = new WebRequestHelper().SendWebRequest<InlineResponse200>("http://127.0.0.1:8732", "api", WebRequestHelper.Method.POST, "choices", "a=1", 5000, "install-1", new { offerId = "offer-1" });
            // Stopping here is fine because the reply has already been read, so the single request
            // has been served.
            listener.Stop();

            // The URL is built from base address, prefix and resource, with a trailing slash
            // before the query. The anonymous object is sent as UTF-8 JSON, with the install id in
            // a header.
            Assert.Equal("POST /api/choices/?a=1 install-1 application/json;charset=utf-8 {\"offerId\":\"offer-1\"}", await received);
            // The reply's _id field is mapped to Data.Id in the typed result.
            Assert.Equal("saved", response.WebData.Data.Id);
        }
    }
}
