// Stand-in for the maker's shared data contracts: the offer data and install data that the offer
// service reads and writes, and empty types where nothing reads a member.
using System.Collections.Generic;
using Shared.Common.Enums;
using Shared.DataContracts.OfferServiceBLL.Interfaces;

namespace Shared.DataContracts.OfferServiceBLL.Interfaces
{
    public interface IOfferData
    {
        string OfferId { get; set; }
        bool AdminOnly { get; set; }
        string RegistryName { get; set; }
        string RegistryKey { get; set; }
        int ReShowDelay { get; set; }
        string ReShowDelayType { get; set; }
    }

    public interface IBundleInfo { }
}

namespace Shared.DataContracts.OfferServiceBLL.Models
{
    public class OfferData : IOfferData
    {
        public string OfferId { get; set; }
        public bool AdminOnly { get; set; }
        public string RegistryName { get; set; }
        public string RegistryKey { get; set; }
        public int ReShowDelay { get; set; }
        public string ReShowDelayType { get; set; }
        public OfferType OfferType { get; set; }
        public OfferInstallType OfferInstallType { get; set; }
        public int ShowOnceEachDays { get; set; }
        public bool InstallLast { get; set; }
        public string RatePredictId { get; set; }
        public bool HasBeenAccepted { get; set; }
        public bool HasBeenSkipAll { get; set; }
        public bool HasBeenDeclined { get; set; }
    }

    public class OfferInstallData
    {
        public string OfferId { get; set; }
        public OfferType OfferType { get; set; }
        public OfferInstallType OfferInstallType { get; set; }
        public int OfferPageIndex { get; set; }
        public string RegistryName { get; set; }
        public int ShowOnceEachDays { get; set; }
        public int ReShowDelay { get; set; }
        public bool InstallLast { get; set; }
        public string RatePredictId { get; set; }
        public bool? AllowToShow { get; set; }
        public bool? IsAccepted { get; set; }
        public bool SkipAllClicked { get; set; }
        public int OfferRejectionReason { get; set; }
        public bool AllowToInstall { get; set; }
        public string DownloadUrl { get; set; }
        public string CommandLine { get; set; }
        public bool DoExtraFileCheck { get; set; }
        public List<string> FilesToCheck { get; set; }
        public int FileCheckDelay { get; set; }
    }
}

namespace Shared.DataContracts.OfferServiceSDK
{
    public interface IBundleConfig { }
}

namespace Shared.DataContracts.OfferServiceSDK.Interfaces
{
    public interface IPostback { }

    public interface ISuiteOfferItem { }
}

namespace Shared.DataContracts.OfferServiceSDK.Context
{
    public class SuiteResponseDataOfferItems { }
}

namespace Shared.DataContracts.BundleStatus
{
    public enum BundleRunningModeEnum { }
}
