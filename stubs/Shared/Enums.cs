// Stand-in for the maker's shared enums: only the values that the setup and the offer service use.
namespace Shared.Common.Enums
{
    public enum BundleType { Standard }

    public enum UserTypeEnum { Standard, Admin }

    public enum OfferType { Software }

    public enum OfferInstallType { Installer, WebPageOffer }

    public enum OfferRejectionReason { None, SkipAll, Criteria, MaxShown }
}

namespace Shared.Common.Extensions
{
    public enum OfferTemplateFormat { Text, Regex }
}
