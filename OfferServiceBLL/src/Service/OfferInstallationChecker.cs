/*
 * Decides whether one offer's installation succeeded and reports the outcome through the event
 * service. Check looks up the offer by id in the supplied list and announces that the installer
 * returned. It then tests, in order, the registry (with retries) and the installer's exit code.
 * When the offer asks for it, a polled search for advertiser-defined files can overturn either
 * positive result. Each final outcome removes the offer id from the bundle status service's
 * installing and accepted collections before the complete or error event is raised. The protected
 * virtual hooks let subclasses replace the logging, event and registry steps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using OfferServiceBLL.Interfaces;
using Shared.Common.Services;
using Shared.Common.Utilities.Interfaces;
using Shared.Common.Utilities.Logging;
using Shared.DataContracts.OfferServiceBLL.Models;

namespace OfferServiceBLL.Service
{
    public class OfferInstallationChecker:IDisposable
    {
        /// <summary>
        /// These service fields are static, so each constructor call overwrites the references used
        /// by every instance, including ones already running Check.
        /// </summary>
        private static IEventService _eventService;
        private static ILogWriter _logWriter;
        private static IOfferValidatorService _offerValidatorService;
        private static IUserHelper _userHelper;
        private static IBundleStatusService _bundleStatusService;

        private readonly object _locker = new object();

        private const string MsgOfferIsNull = "in OnOfferInstallationFinished , offer is null!";

        private const string MsgOfferInstalled = "Verified by registry key from Add/Remove programs.";

        private const string MsgVerifiedByExitCode = "Verified by exit code.";

        private const string MsgCannotVerify = "Cannot verify whether the offer is installed.";

        private const  string MsgVerifiedByExtraFileFailedWithRegKeySucess = "Failed to verify by extra file defined by advertiser but RegKey was sucess.";
        private const  string MsgVerifiedByExtraFileFailedWithExitCodeSucess = "Failed to verify by extra file defined by advertiser but ExitCode was sucess.";

        private const  string MsgVerifiedByExtraFileSucessWithRegKeySucess = "Sucess to verify by extra file defined by advertiser and RegKey was sucess.";
        private const  string MsgVerifiedByExtraFileSucessWithExitCodeSucess = "Sucess to verify by extra file defined by advertiser and ExitCode was sucess.";

        private const string MsgVerifiedByExtraFileWith = "Verified by extra file defined by advertiser.";
        protected string _error;
        protected int _exitCode;
        protected string _offerId;
        protected string _offerType;
        protected List<OfferInstallData> _offerList;
        /// <summary>
        /// Set by the registry retry loop and later shown in success messages as a 1-based try
        /// count.
        /// </summary>
        private int _tryNumber;

        public OfferInstallationChecker(string offerId, string error, int exitCode, List<OfferInstallData> offerList, IBundleStatusService bundleStatusService, IEventService eventService, ILogWriter logWriter, IOfferValidatorService offerValidatorService, IUserHelper userHelper)
        {
            _offerId = offerId;
            _error = error;
            _exitCode = exitCode;
            // A null list becomes empty, so the lookup simply finds nothing and Check returns
            // false.
            _offerList = offerList ?? new List<OfferInstallData>();
            _bundleStatusService = bundleStatusService;
            _eventService = eventService;
            _logWriter = logWriter;
            _offerValidatorService = offerValidatorService;
            _userHelper = userHelper;
        }

        /// <summary>
        /// Returns true only after a complete event has been raised. A missing offer, or any path
        /// that ends in an error event, returns false.
        /// </summary>
        public bool Check()
        {
            var result = false;

            try
            {
                var offer = GetOffer();

                _offerType = offer.OfferType.ToString();

                _logWriter.Info($"OfferId: {offer.OfferId}, check extra file: {offer.DoExtraFileCheck}, file to check: {offer.FilesToCheck}, file check delay: {offer.FileCheckDelay}");

                // Raised before any verification, so the exit code is reported whatever the
                // verdict.
                OfferExeReturned();

                if (CheckIfOfferWasInstalled(offer.RegistryName))
                {
                    // The file check is only a confirmation. If it fails, a registry hit is turned
                    // into an error.
                    if (offer.DoExtraFileCheck && offer.FilesToCheck.Count > 0)
                    {
                        if (CheckIfOfferWasInstalledByExtraFile(offer.FilesToCheck, offer.FileCheckDelay))
                        {
                            OfferInstallComplete($"{MsgVerifiedByExtraFileSucessWithRegKeySucess} try {_tryNumber + 1}");
                            result = true;
                        }
                        else
                        {
                            OfferInstallError(MsgVerifiedByExtraFileFailedWithRegKeySucess);
                            result = false;
                        }
                    }
                    else
                    {
                        OfferInstallComplete($"{MsgOfferInstalled} try {_tryNumber + 1}");
                        result = true;
                    }

                }
                else if (_exitCode ==0 )
                {
                    if (offer.DoExtraFileCheck && offer.FilesToCheck.Count > 0)
                    {
                        if (CheckIfOfferWasInstalledByExtraFile(offer.FilesToCheck, offer.FileCheckDelay))
                        {
                            OfferInstallComplete($"{MsgVerifiedByExtraFileSucessWithExitCodeSucess} try {_tryNumber + 1}");
                            result = true;
                        }
                        else
                        {
                            OfferInstallError(MsgVerifiedByExtraFileFailedWithExitCodeSucess);
                            result = false;
                        }
                    }
                    else
                    {
                        OfferInstallComplete(MsgVerifiedByExitCode);
                        result = true;
                    }
                }
                else
                {
                    OfferInstallError(MsgCannotVerify);
                }
            }
            catch (OfferNotFoundException)
            {
                LogNullOffer();
            }
            return result;
        }

        /// <summary>
        /// Turns a failed lookup into OfferNotFoundException, which Check catches and logs as a
        /// warning.
        /// </summary>
        private OfferInstallData GetOffer()
        {
            var offer = FindOfferById();

            if (offer == null)
            {
                throw new OfferNotFoundException();
            }

            return offer;
        }

        /// <summary>
        /// Makes up to three registry checks, sleeping 15 seconds after each of the first two
        /// misses. The worst case therefore waits 30 seconds. When the first try succeeds,
        /// _tryNumber stays 0 and the message says "try 1".
        /// </summary>
        private bool CheckIfOfferWasInstalled(string registryName)
        {
            var result = false;
            for (_tryNumber = 0; _tryNumber <= 2; _tryNumber++)
            {
                result = IsOfferInstalled(registryName);
                if (result || _tryNumber >= 2) break;
                Thread.Sleep(15000);
            }
            return result;
        }

        /// <summary>
        /// Succeeds as soon as any single listed file exists. Rooted paths are used as given, while
        /// relative names are resolved under the user's temp directory. The loop runs while the
        /// elapsed whole seconds are at most fileCheckDelay, sleeping a quarter of the delay
        /// between passes. For example, with a delay of 8 it sleeps 2000 ms and checks at about 0,
        /// 2, 4, 6 and 8 seconds. With a delay of 0 it rechecks without pausing until one second
        /// has passed.
        /// </summary>
        private bool CheckIfOfferWasInstalledByExtraFile(List<string> fileNames, int fileCheckDelay)
        {
            var result = false;
            var workTimer = new Stopwatch();
            workTimer.Start();

            while (workTimer.ElapsedMilliseconds / 1000 <= fileCheckDelay)
            {
                foreach (var fileName in fileNames)
                {
                    result = File.Exists(Path.IsPathRooted(fileName)
                        ? fileName
                        : Path.Combine(Path.GetTempPath(), fileName));
                    if (result)
                    {
                        break;
                    }
                }
                if (result)
                {
                    break;
                }
                Thread.Sleep(fileCheckDelay * 1000 / 4);
            }
            workTimer.Stop();
            return result;
        }

        /// <summary>
        /// Returns the first offer whose id equals _offerId by ordinal string comparison, so later
        /// duplicates are ignored. The lock is per instance and guards only this loop.
        /// </summary>
        protected OfferInstallData FindOfferById()
        {
            lock (_locker)
            {
                foreach (var offerData in _offerList)
                {
                    if (offerData.OfferId == _offerId)
                    {
                        return offerData;
                    }
                }
            }
            return null;
        }

        protected virtual void LogNullOffer()
        {
            _logWriter.Warning(MsgOfferIsNull);
        }

        /// <summary>
        /// The stored installer error text, with the user name removed, takes precedence over the
        /// supplied message. The message is sent only when that text is null or empty. The exit
        /// code is passed as a string here.
        /// </summary>
        protected virtual void OfferInstallError(string message)
        {
            _bundleStatusService.OffersInstalling.Remove(_offerId);
            _bundleStatusService.OffersAccepted.Remove(_offerId);
            _eventService.OfferInstallError(_offerId, _offerType, string.IsNullOrEmpty(_error) ? message : _userHelper.RemoveUserName(_error), _exitCode.ToString());
        }

        /// <summary>
        /// Unlike the error path, this sends the caller's message together with the numeric exit
        /// code.
        /// </summary>
        protected virtual void OfferInstallComplete(string message)
        {
            _bundleStatusService.OffersInstalling.Remove(_offerId);
            _bundleStatusService.OffersAccepted.Remove(_offerId);
            _eventService.OfferInstallComplete(_offerId, _offerType, message, _exitCode);
        }

        protected virtual bool IsOfferInstalled(string registryName)
        {
            return _offerValidatorService.IsOfferInstalled(registryName);
        }

        protected virtual void OfferExeReturned()
        {
            _eventService.OfferExeReturned(_offerId, _offerType, _exitCode);
        }

        /// <summary>
        /// Clears only per-instance state. The static services stay assigned for other instances.
        /// </summary>
        public void Dispose()
        {

            _offerId = null;
            _offerType = null;
            _error = null;
            _exitCode = 0;
            _offerList = null;
        }
    }

    /// <summary>
    /// Used only within this assembly to leave Check early when the offer id is not in the list.
    /// The constructors follow the standard exception pattern, including the serialization
    /// constructor.
    /// </summary>
    internal class OfferNotFoundException : Exception
    {


        public OfferNotFoundException() {}

        public OfferNotFoundException(string message)
            : base(message) {}

        public OfferNotFoundException(string message, Exception innerException)
            : base(message, innerException) {}

        protected OfferNotFoundException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }
}
