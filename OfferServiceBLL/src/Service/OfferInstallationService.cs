using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using OfferServiceBLL.Interfaces;
using OfferServiceBLL.WizardFramework;
using Shared.Common.Enums;
using Shared.Common.Services;
using Shared.Common.Utilities.Interfaces;
using Shared.Common.Utilities.Logging;
using Shared.DataContracts.OfferServiceBLL.Models;
using Shared.DataContracts.OfferServiceSDK.Interfaces;

namespace OfferServiceBLL.Service
{
    /// <summary>
    /// Records show, accept, skip and decline events for an offer batch, then installs accepted
    /// offers in parallel with delegate BeginInvoke.
    /// </summary>
    public class OfferInstallationService : IOfferInstallationService
    {
        private static IOfferValidatorService _offerValidatorService;
        private static IOfferService _offerService;
        private static ISuiteService _suiteService;
        /// <summary>
        /// Static services are shared by every instance and are reassigned by the latest
        /// constructor.
        /// </summary>
        internal static IEventService _eventService;
        private static IExceptionHandler _exceptionHandler;
        private static IUserHelper _userHelper;
        private static ILogWriter _logWriter;
        private readonly IBundleStatusService _bundleStatusService;
        private readonly IIOExtensions _ioExtensions;
        private readonly IWebExtensions _webExtensions;
        private List<OfferData> _allOffers;
        private List<OfferInstallData> _offersInstallData;
        public static OfferInstallationService Instance { get; private set; }

        private readonly object _locker = new object();

        public Dictionary<string, int> WaitForCompletion { get; } = new Dictionary<string, int>();

        private Dictionary<string,IAsyncResult> _offerTasks = new Dictionary<string, IAsyncResult>();

        public OfferInstallationService(IOfferValidatorService offerValidatorService, IOfferService offerService, ISuiteService suiteService, IEventService eventService, IExceptionHandler exceptionHandler, ILogWriter logWriter, IBundleStatusService bundleStatusService, IIOExtensions ioExtensions, IUserHelper userHelper, IWebExtensions webExtensions)
        {
            _offerValidatorService = offerValidatorService;
            _offerService = offerService;
            _suiteService = suiteService;
            _eventService = eventService;
            _exceptionHandler = exceptionHandler;
            _logWriter = logWriter;
            _bundleStatusService = bundleStatusService;
            _ioExtensions = ioExtensions;
            _userHelper = userHelper;
            _webExtensions = webExtensions;
            // Instance always points at the most recently constructed service.
            Instance = this;
        }

        /// <summary>
        /// This overload leaves _suiteService unset, so FetchAllOffers skips suite offers unless an
        /// earlier instance set the static field.
        /// </summary>
        public OfferInstallationService(IOfferValidatorService offerValidatorService, IOfferService offerService, IEventService eventService, IExceptionHandler exceptionHandler, ILogWriter logWriter, IBundleStatusService bundleStatusService, IIOExtensions ioExtensions, IUserHelper userHelper, IWebExtensions webExtensions)
        {
            _offerValidatorService = offerValidatorService;
            _offerService = offerService;
            _eventService = eventService;
            _exceptionHandler = exceptionHandler;
            _logWriter = logWriter;
            _bundleStatusService = bundleStatusService;
            _ioExtensions = ioExtensions;
            _userHelper = userHelper;
            _webExtensions = webExtensions;
            Instance = this;
        }

        private void FetchAllOffers()
        {
            _allOffers = new List<OfferData>();

            // A source with MaxShown of 0 or less contributes no offers, so its offers cannot be
            // marked as already accepted, skipped or declined.
            if (_suiteService != null && _suiteService.MaxShown > 0)
            {
                _allOffers.AddRange(_suiteService.GetOfferData());
            }

            if (_offerService != null && _offerService.MaxShown > 0)
            {
                _allOffers.AddRange(_offerService.GetOfferData());
            }
        }

        public string Install(List<OfferInstallData> offersInstallData, WizardConfig wizardConfig)
        {
            return Install(offersInstallData, wizardConfig, true);
        }

        public string Install(List<OfferInstallData> offersInstallData, WizardConfig wizardConfig, bool sendRejectionReason)
        {
            string resultMessage = null;
            _offersInstallData = offersInstallData;

            if (_offersInstallData != null)
            {
                // Must run before the AllowToInstall filters below, because accepting an offer
                // sets AllowToInstall to true.
                PreCheckAndSendOfferEvents(_offersInstallData, sendRejectionReason);
                _eventService.SetAcceptedOffers(_offersInstallData.Where(w => w.AllowToInstall).ToList());
                SetAppEsteem(_offersInstallData, wizardConfig);
                // Offers without InstallLast all complete before any InstallLast offer starts,
                // because InstallOffers waits for every task in its group.
                resultMessage += InstallOffers(_offersInstallData.Where(w => w.AllowToInstall && !w.InstallLast).ToList());
                var installLastMessage = InstallOffers(_offersInstallData.Where(w => w.AllowToInstall && w.InstallLast).ToList());
                resultMessage += string.IsNullOrEmpty(resultMessage) || string.IsNullOrEmpty(installLastMessage) ? installLastMessage : "\n" + installLastMessage;

            }
            
            return resultMessage;
        }

        private void SetAppEsteem(List<OfferInstallData> offersInstallData, WizardConfig wizardConfig)
        {
            if (_offersInstallData != null && wizardConfig != null && wizardConfig.SupportAppEsteemFlow)
            {
                wizardConfig.AppEsteemFlowEnable = offersInstallData.Any(w => w.AllowToInstall);
            }

            if (_offersInstallData != null && wizardConfig != null && wizardConfig.AppEsteemFlowEnable)
            {
                _offerService.SetOfferInstallData(offersInstallData.Where(w => w.AllowToInstall).ToList());
            }
        }
        
        public Dictionary<string,IAsyncResult> GetOfferTasks => _offerTasks;

        private string InstallOffers(List<OfferInstallData> offersInstallData)
        {
            string resultMessage = null;
            var runtimeOffers = new Dictionary<string, IAsyncResult>();
            foreach (var offer in offersInstallData)
            {
                // Add throws on a duplicate OfferId in this batch; an earlier Install call's task
                // for the same OfferId in _offerTasks is replaced.
                runtimeOffers.Add(offer.OfferId, new Func<OfferInstallData, string>(Install).BeginInvoke(offer, null, null));
                _offerTasks[runtimeOffers.Last().Key] = runtimeOffers.Last().Value;
            }
            foreach (var task in runtimeOffers)
            {
                try
                {
                    if (!string.IsNullOrEmpty(resultMessage))
                    {
                        resultMessage += "\n";
                    }
                    // EndInvoke blocks until that offer's install finishes and rethrows its
                    // exception, which is reported here so the remaining tasks are still awaited.
                    resultMessage +=
                        ((Func<OfferInstallData, string>)((AsyncResult) task.Value).AsyncDelegate).EndInvoke(task.Value);
                }
                catch (Exception ex)
                {
                    _eventService.BundleInstallError(ex, 25);
                }
            }
            return resultMessage;
        }


        private void PreCheckAndSendOfferEvents(List<OfferInstallData> offersInstallData, bool sendRejectionReason)
        {

            FetchAllOffers();

            foreach (var offer in offersInstallData)
            {
                // realOffer stays null when the offer is unknown; the "!= true" tests then treat
                // it as not yet reported, so its event is sent.
                var realOffer = _allOffers.FirstOrDefault(o => o.OfferId == offer.OfferId);

                // Set LastTimeOfferShown
                if (offer.AllowToShow == true)
                {
                    // The last-shown time is stored only for offers that have a re-show limit.
                    if (offer.ShowOnceEachDays > 0 || offer.ReShowDelay > 0)
                    {
                        _offerService.SetLastTimeOfferShown(offer.RegistryName);
                    }
                }

                // Exclude WebPages
                if (offer.OfferInstallType == OfferInstallType.WebPageOffer)
                {
                    _logWriter.Info($" OfferInstallType==WebPageOffer , OfferId = {offer.OfferId}");
                    continue;
                }

                // Offers that wasn't shown!
                if (offer.AllowToShow == false && sendRejectionReason)
                {
                    SendRejectionReasonEvent(offer);
                    _logWriter.Info($" AllowToShow==false , OfferId = {offer.OfferId}");
                    continue;
                }

                // Offers that accepted by user to install
                if (offer.IsAccepted == true && realOffer?.HasBeenAccepted != true)
                {
                    Console.WriteLine("Offer Accepted. OfferId = " + offer.OfferId);

                    if (realOffer != null && realOffer.OfferId == offer.OfferId)
                    {
                        realOffer.HasBeenAccepted = true;
                    }

                    _eventService.OfferAccepted(offer.OfferId, offer.OfferType.ToString(), offer.OfferPageIndex);
                    _bundleStatusService.OffersAccepted.Add(offer.OfferId, offer.OfferType.ToString());
                    offer.AllowToInstall = true;
                    continue;
                }

                //Skip All Event
                if (offer.IsAccepted == false && offer.SkipAllClicked && realOffer?.HasBeenSkipAll != true)
                {
                    Console.WriteLine("Offer Skip All clicked. OfferId = " + offer.OfferId);

                    if (realOffer != null && realOffer.OfferId == offer.OfferId)
                    {
                        realOffer.HasBeenSkipAll = true;
                    }

                    _eventService.OfferDeclined(offer.OfferId, offer.OfferType.ToString(), offer.OfferPageIndex);
                    // The count is over the whole current batch, not only the offers processed so
                    // far.
                    _eventService.OfferSkipAll(offer.OfferId, offer.OfferType.ToString(), offer.OfferPageIndex, _offersInstallData.Count(x=>x.OfferRejectionReason==(int)OfferRejectionReason.SkipAll));
                    _bundleStatusService.OffersAccepted.Remove(offer.OfferId);
                }

                // Offers that wasn't accepted by user and wasn't skiped (Declined)
                if (offer.AllowToShow == true && offer.IsAccepted == false && !offer.SkipAllClicked && realOffer?.HasBeenDeclined != true)
                {
                    Console.WriteLine("Offer Declined. OfferId = " + offer.OfferId);

                    if (realOffer != null && realOffer.OfferId == offer.OfferId)
                    {
                        realOffer.HasBeenDeclined = true;
                    }

                    _eventService.OfferDeclined(offer.OfferId, offer.OfferType.ToString(), offer.OfferPageIndex);
                    _bundleStatusService.OffersAccepted.Remove(offer.OfferId);
                }
            }
        }

        private void SendRejectionReasonEvent(OfferInstallData offerInstallData)
        {
            // Values outside the enum reach the default branch and are sent using their numeric
            // text.
            var rejectionReason = (OfferRejectionReason)offerInstallData.OfferRejectionReason;
            switch (rejectionReason)
            {
                case OfferRejectionReason.None:
                    return;
                case OfferRejectionReason.SkipAll:
                    _eventService.OfferSkipped(offerInstallData.OfferId, offerInstallData.OfferType.ToString(), offerInstallData.OfferPageIndex);
                    break;
                default:
                    _eventService.BundleOfferRejected(rejectionReason.ToString(), offerInstallData.OfferId, offerInstallData.OfferType.ToString(), offerInstallData.RatePredictId);
                    break;
            }
        }

        /// <summary>
        /// Each install gets its own InstallService, sharing the current batch list and the
        /// services.
        /// </summary>
        protected string Install(OfferInstallData offerInstallData)
        {
            return new InstallService(_offersInstallData, _eventService, _exceptionHandler, _logWriter, _bundleStatusService, _ioExtensions, _offerValidatorService, _userHelper, _webExtensions).Install(offerInstallData);
        }
    }
}
