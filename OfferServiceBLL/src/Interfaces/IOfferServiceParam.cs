/*
 * Extends the base service parameters with more helpers for browser, OS architecture and OSAge,
 * random values, web requests, offer validation, bundle status, enums and exception handling.
 * Every member has a setter, so any dependency can be swapped after construction.
 */
#region Using Directives


using Shared.Common.Services;
using Shared.Common.Utilities.Interfaces;

#endregion

namespace OfferServiceBLL.Interfaces
{
    public interface IOfferServiceParam : IServiceParam
    {
        IBrowserHelper BrowserHelper { get; set; }

        IOSArchitectureHelper OSArchitectureHelper { get; set; }

        IExceptionHandler ExceptionHandler { get; set; }

        IOSAgeHelper OSAgeHelper { get; set; }

        IRandomHelper RandomHelper { get; set; }

        IWebRequestHelper WebRequestHelper { get; set; }

        IOfferValidatorService OfferValidatorService { get; set; }

        IBundleStatusService BundleStatusService { get; set; }

        IEnumHelper EnumHelper { get; set; }
    }
}
