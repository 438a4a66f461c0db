/*
 * Gathers fifteen shared services into one object that implements IOfferServiceParam, so that code
 * needing many of them can take a single argument instead of each service separately. The
 * constructor assigns every argument to the matching property and does no other work.
 */
using OfferServiceBLL.Interfaces;
using Shared.Common.Services;
using Shared.Common.Utilities.Interfaces;
using Shared.Common.Utilities.Logging;

namespace OfferServiceBLL.Model
{
    public class OfferServiceParam:IOfferServiceParam
    {
        /// <summary>
        /// Every property has a public setter, so any holder of this object can replace a service
        /// after construction. A caller reading a property then gets whatever was last assigned.
        /// </summary>
        public IRegistryHelper RegistryHelper { get; set; }
        public ILogWriter LogWriter { get; set; }
        public ISystemService SystemService { get; set; }
        public IOSAgeHelper OSAgeHelper { get; set; }
        public IExceptionHandler ExceptionHandler { get; set; }
        public IEventService EventService { get; set; }
        public IDateTimeProvider DateTimeProvider { get; set; }
        public IDateTimeConverter DateTimeConverter { get; set; }
        public IOfferValidatorService OfferValidatorService { get; set; }
        public IWebRequestHelper WebRequestHelper { get; set; }
        public IRandomHelper RandomHelper { get; set; }
        public IBrowserHelper BrowserHelper { get; set; }
        public IBundleStatusService BundleStatusService { get; set; }
        public IEnumHelper EnumHelper { get; set; }
        public IOSArchitectureHelper OSArchitectureHelper { get; set; }
        /// <summary>
        /// The parameter order differs from the property order: osArchitectureHelper comes fifth,
        /// straight after osAgeHelper. Callers that pass arguments by position must follow this
        /// signature. No argument is checked for null, so a null is stored as given.
        /// </summary>
        public OfferServiceParam(IRegistryHelper registryHelper,ILogWriter logWriter,ISystemService systemService, IOSAgeHelper osAgeHelper,IOSArchitectureHelper osArchitectureHelper, IExceptionHandler exceptionHandler,IEventService eventService,IDateTimeProvider dateTimeProvider, IDateTimeConverter dateTimeConverter,IOfferValidatorService offerValidatorService,IWebRequestHelper webRequestHelper,IRandomHelper randomHelper,IBrowserHelper browserHelper,IBundleStatusService bundleStatusService,IEnumHelper enumHelper)
        {
            RegistryHelper = registryHelper;
            LogWriter = logWriter;
            SystemService = systemService;
            OSAgeHelper = osAgeHelper;
            OSArchitectureHelper = osArchitectureHelper;
            ExceptionHandler = exceptionHandler;
            EventService = eventService;
            DateTimeProvider = dateTimeProvider;
            DateTimeConverter = dateTimeConverter;
            OfferValidatorService = offerValidatorService;
            WebRequestHelper = webRequestHelper;
            RandomHelper = randomHelper;
            BrowserHelper = browserHelper;
            BundleStatusService = bundleStatusService;
            EnumHelper = enumHelper;
        }

    }
}
