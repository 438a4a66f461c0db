/*
 * A plain holder that implements the base service parameters by storing the six dependencies
 * passed to its constructor. Every property keeps a public setter, so callers can replace a
 * dependency later.
 */
using OfferServiceBLL.Interfaces;
using Shared.Common.Services;
using Shared.Common.Utilities;
using Shared.Common.Utilities.Interfaces;
using Shared.Common.Utilities.Logging;

namespace OfferServiceBLL.Model
{
    public class ServiceParam : IServiceParam
    {
        public ILogWriter LogWriter { get; set; }
        public IEventService EventService { get; set; }
        public IRegistryHelper RegistryHelper { get; set; }
        public ISystemService SystemService { get; set; }

        public IDateTimeProvider DateTimeProvider { get; set; }
        public IDateTimeConverter DateTimeConverter { get; set; }

        /// <summary>
        /// Arguments are stored as given with no null checks, so a null argument only shows up when
        /// a consumer later uses that property.
        /// </summary>
        public ServiceParam(ILogWriter logWriter, IEventService eventService, IRegistryHelper registryHelper,
                            ISystemService systemService, IDateTimeProvider dateTimeProvider, IDateTimeConverter dateTimeConverter)
        {
            LogWriter = logWriter;
            EventService = eventService;
            RegistryHelper = registryHelper;
            SystemService = systemService;
            DateTimeProvider = dateTimeProvider;
            DateTimeConverter = dateTimeConverter;
        }
    }
}
