using System;
using System.Collections.Concurrent;
using System.IO;
using OfferServiceBLL.Model;
using OfferServiceBLL.Service;
using Shared.Common.Services;
using Shared.Common.Utilities.Interfaces;
using Shared.Common.Utilities.Logging;
using Xunit;

// The offer services keep their dependencies in static fields, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Keeps what the services log; the stand-in event service logs each event as one line.
    /// </summary>
    public class LogLines : ILogWriter
    {
        public ConcurrentQueue<string> Lines { get; } = new ConcurrentQueue<string>();

        public void Info(string message) => Lines.Enqueue(message);

        public void Warning(string message) => Lines.Enqueue("WARNING " + message);
    }

    public class Clock : IDateTimeProvider
    {
        public DateTime Now { get; set; }
    }

    public static class Setup
    {
        public const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\";

        public static string Folder => AppDomain.CurrentDomain.BaseDirectory;

        public static string InstallerUrl => new Uri(Path.Combine(Folder, "OfferInstaller.exe")).AbsoluteUri;

        public static string UniqueName() => "Test" + Guid.NewGuid().ToString("N").Substring(0, 10);

        public static void Register(string name) =>
            new RegistryHelper().SetValue(@"HKEY_CURRENT_USER\" + UninstallKey + name, "DisplayName", name);

        public static ServiceParam ServiceParam(ILogWriter logWriter, IDateTimeProvider clock = null) =>
            new ServiceParam(logWriter, new EventService(logWriter), new RegistryHelper(), null, clock ?? new DateTimeProvider(), null);

        /// <summary>
        /// The services as GenericSetup.Program joins them.
        /// </summary>
        public static OfferInstallationService InstallationService(LogLines log, OfferService offerService) =>
            new OfferInstallationService(new OfferValidatorService(ServiceParam(log)), offerService, new EventService(log), null, log,
                                         new BundleStatusService(), new IOExtensions(), new UserHelper(), new WebExtensions());
    }
}
