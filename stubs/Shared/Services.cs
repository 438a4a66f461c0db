// Stand-in for the maker's shared services: the event-reporting service writes each event to the
// log instead of sending it, and the bundle status is kept in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Shared.Common.Utilities.Logging;
using Shared.DataContracts.OfferServiceBLL.Models;

namespace Shared.Common.Services
{
    public interface IEventService
    {
        void OfferAccepted(string offerId, string offerType, int offerPageIndex);
        void OfferDeclined(string offerId, string offerType, int offerPageIndex);
        void OfferSkipAll(string offerId, string offerType, int offerPageIndex, int skippedCount);
        void OfferSkipped(string offerId, string offerType, int offerPageIndex);
        void BundleOfferRejected(string rejectionReason, string offerId, string offerType, string ratePredictId);
        void SetAcceptedOffers(List<OfferInstallData> acceptedOffers);
        void BundleInstallError(Exception exception, int errorCode);
        void OfferExeReturned(string offerId, string offerType, int exitCode);
        void OfferInstallComplete(string offerId, string offerType, string message, int exitCode);
        void OfferInstallError(string offerId, string offerType, string message, string exitCode);
    }

    public class EventService : IEventService
    {
        private readonly ILogWriter _logWriter;

        public EventService(ILogWriter logWriter)
        {
            _logWriter = logWriter;
        }

        private void Send(string name, params object[] args)
        {
            _logWriter.Info($"Event {name}({string.Join(", ", args)})");
        }

        public void OfferAccepted(string offerId, string offerType, int offerPageIndex) => Send(nameof(OfferAccepted), offerId, offerType, offerPageIndex);
        public void OfferDeclined(string offerId, string offerType, int offerPageIndex) => Send(nameof(OfferDeclined), offerId, offerType, offerPageIndex);
        public void OfferSkipAll(string offerId, string offerType, int offerPageIndex, int skippedCount) => Send(nameof(OfferSkipAll), offerId, offerType, offerPageIndex, skippedCount);
        public void OfferSkipped(string offerId, string offerType, int offerPageIndex) => Send(nameof(OfferSkipped), offerId, offerType, offerPageIndex);
        public void BundleOfferRejected(string rejectionReason, string offerId, string offerType, string ratePredictId) => Send(nameof(BundleOfferRejected), rejectionReason, offerId, offerType, ratePredictId);
        public void SetAcceptedOffers(List<OfferInstallData> acceptedOffers) => Send(nameof(SetAcceptedOffers), acceptedOffers.Select(o => o.OfferId).ToArray());
        public void BundleInstallError(Exception exception, int errorCode) => Send(nameof(BundleInstallError), exception.Message, errorCode);
        public void OfferExeReturned(string offerId, string offerType, int exitCode) => Send(nameof(OfferExeReturned), offerId, offerType, exitCode);
        public void OfferInstallComplete(string offerId, string offerType, string message, int exitCode) => Send(nameof(OfferInstallComplete), offerId, offerType, message, exitCode);
        public void OfferInstallError(string offerId, string offerType, string message, string exitCode) => Send(nameof(OfferInstallError), offerId, offerType, message, exitCode);
    }

    public interface IBundleStatusService
    {
        IDictionary<string, string> OffersAccepted { get; }
        IDictionary<string, string> OffersInstalling { get; }
    }

    public class BundleStatusService : IBundleStatusService
    {
        public IDictionary<string, string> OffersAccepted { get; } = new ConcurrentDictionary<string, string>();
        public IDictionary<string, string> OffersInstalling { get; } = new ConcurrentDictionary<string, string>();
    }

    public interface ISystemService { }

    public interface IExceptionHandler { }
}
