using System;
using System.Configuration;
using System.Linq;
using System.Security.Principal;
using OfferServiceBLL.Model;
using OfferServiceBLL.Service;
using OfferServiceBLL.WizardFramework;
using Shared.Common.Enums;
using Shared.Common.Services;
using Shared.Common.Utilities.Interfaces;
using Shared.Common.Utilities.Logging;

namespace GenericSetup
{
    /// <summary>
    /// The shared setup: loads the offers for this bundle, asks the user about each shown offer on
    /// the console, then installs the accepted ones and prints the result. Partner setups derive
    /// from it.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// The shared setup reads its settings from the program's App.config, not from args.
        /// </summary>
        public Program(string[] args)
        {
        }

        /// <summary>
        /// null is passed for the services whose members nothing calls.
        /// </summary>
        public virtual void Run()
        {
            var settings = ConfigurationManager.AppSettings;
            var logWriter = new LogWriter();
            var eventService = new EventService(logWriter);
            var registryHelper = new RegistryHelper();
            var dateTimeProvider = new DateTimeProvider();
            var bundleStatusService = new BundleStatusService();
            var offerValidatorService = new OfferValidatorService(new ServiceParam(logWriter, eventService, registryHelper, null, dateTimeProvider, null));
            var offerService = new OfferService(new OfferServiceParam(registryHelper, logWriter, null, null, null, null, eventService, dateTimeProvider, null, offerValidatorService, new WebRequestHelper(), null, null, bundleStatusService, null));
            offerService.MaxShown = int.Parse(settings["MaxShown"]);
            var isAdmin = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            offerService.Initialize(settings["OfferServiceHostUri"], settings["BundleId"], BundleType.Standard, isAdmin ? UserTypeEnum.Admin : UserTypeEnum.Standard, false);

            var offersInstallData = offerService.OfferInstallData.ToList();
            var skipAll = false;
            foreach (var offer in offersInstallData.Where(o => o.AllowToShow == true))
            {
                if (skipAll)
                {
                    offer.AllowToShow = false;
                    offer.OfferRejectionReason = (int)OfferRejectionReason.SkipAll;
                    continue;
                }
                Console.Write($"Install offer {offer.OfferId} ({offer.RegistryName})? y = accept, s = skip all, anything else = decline: ");
                var answer = Console.ReadLine();
                offer.IsAccepted = answer == "y";
                offer.SkipAllClicked = skipAll = answer == "s";
            }

            var offerInstallationService = new OfferInstallationService(offerValidatorService, offerService, eventService, null, logWriter, bundleStatusService, new IOExtensions(), new UserHelper(), new WebExtensions());
            Console.WriteLine(offerInstallationService.Install(offersInstallData, new WizardConfig()));
        }
    }
}
