/*
 * Groups the core dependencies a service receives together: logging, events, registry and system
 * access, the current time and date conversion. Each has a setter.
 */
using Shared.Common.Services;
using Shared.Common.Utilities.Interfaces;
using Shared.Common.Utilities.Logging;

namespace OfferServiceBLL.Interfaces
{
    public interface IServiceParam
    {
        ILogWriter LogWriter { get; set; }
        IEventService EventService { get; set; }
        IRegistryHelper RegistryHelper { get; set; }
        ISystemService SystemService { get; set; }

        IDateTimeProvider DateTimeProvider { get; set; }
        IDateTimeConverter DateTimeConverter { get; set; }
    }
}
