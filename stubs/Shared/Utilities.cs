// Stand-in for the maker's shared utilities: registry, clock, user name, process, download, path
// and web-response helpers, each doing the real work with the framework's own classes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using Microsoft.Win32;

namespace Shared.Common.Utilities.Interfaces
{
    public interface IRegistryHelper
    {
        bool KeyExists(string keyName);
        string GetValue(string keyName, string valueName);
        void SetValue(string keyName, string valueName, string value);
    }

    public class RegistryHelper : IRegistryHelper
    {
        // Only the two hives that the offer service names.
        public bool KeyExists(string keyName)
        {
            var hive = keyName.StartsWith(@"HKEY_LOCAL_MACHINE\") ? Registry.LocalMachine : Registry.CurrentUser;
            using (var key = hive.OpenSubKey(keyName.Substring(keyName.IndexOf('\\') + 1)))
            {
                return key != null;
            }
        }

        public string GetValue(string keyName, string valueName) => Registry.GetValue(keyName, valueName, null)?.ToString();

        public void SetValue(string keyName, string valueName, string value) => Registry.SetValue(keyName, valueName, value);
    }

    public interface IDateTimeProvider
    {
        DateTime Now { get; }
    }

    public class DateTimeProvider : IDateTimeProvider
    {
        public DateTime Now => DateTime.Now;
    }

    public interface IUserHelper
    {
        string RemoveUserName(string text);
    }

    public class UserHelper : IUserHelper
    {
        public string RemoveUserName(string text) => text.Replace(Environment.UserName, "<user>");
    }

    public interface IIOExtensions
    {
        int RunProcess(string filePath, string arguments, out string error);
    }

    public class IOExtensions : IIOExtensions
    {
        public int RunProcess(string filePath, string arguments, out string error)
        {
            var startInfo = new ProcessStartInfo(filePath, arguments) { UseShellExecute = false, RedirectStandardError = true };
            using (var process = Process.Start(startInfo))
            {
                var text = process.StandardError.ReadToEnd();
                process.WaitForExit();
                error = string.IsNullOrEmpty(text) ? null : text;
                return process.ExitCode;
            }
        }
    }

    public interface IWebExtensions
    {
        void DownloadFile(string url, string filePath);
    }

    public class WebExtensions : IWebExtensions
    {
        public void DownloadFile(string url, string filePath)
        {
            using (var client = new WebClient())
            {
                client.DownloadFile(url, filePath);
            }
        }
    }

    public interface IDateTimeConverter { }

    public interface IOSAgeHelper { }

    public interface IOSArchitectureHelper { }

    public interface IRandomHelper { }

    public interface IBrowserHelper { }

    public interface IEnumHelper { }
}

namespace Shared.Common.Utilities.Logging
{
    public interface ILogWriter
    {
        void Info(string message);
        void Warning(string message);
    }

    public class LogWriter : ILogWriter
    {
        public void Info(string message) => Console.WriteLine("INFO " + message);

        public void Warning(string message) => Console.WriteLine("WARNING " + message);
    }
}

namespace Shared.Common.Utilities
{
    public class WebResponse<T>
    {
        public HttpStatusCode ResponseStatusCode { get; set; }
        public WebData<T> WebData { get; set; }
    }

    public class WebData<T>
    {
        public string Json { get; set; }
        public T Data { get; set; }
    }

    public static class PathHelper
    {
        public static List<string> ParseFilePaths(List<string> filePaths)
        {
            return (filePaths ?? new List<string>()).Select(p => Environment.ExpandEnvironmentVariables(p ?? string.Empty).Trim())
                                                     .Where(p => p.Length > 0).ToList();
        }
    }
}

namespace Shared.Common.Utilities.JsonComponent
{
    using Newtonsoft.Json;

    public static class SimpleJson
    {
        public static string SerializeDynamic(object value) => JsonConvert.SerializeObject(value);

        // Replace, so that a setter such as OfferDetail.FilesToCheck receives the whole list.
        public static T DeserializeObject<T>(string json) =>
            JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
    }
}
