// Stand-in for a third-party offer installer: "OfferInstaller.exe NAME [EXITCODE]". With exit code 0
// (the default) it registers NAME in Add/Remove Programs for this user and writes NAME.txt into the
// temp folder; otherwise it writes an error naming the user's home folder to standard error.
using System;
using System.IO;
using Microsoft.Win32;

namespace OfferInstaller
{
    class Program
    {
        static int Main(string[] args)
        {
            var exitCode = args.Length > 1 ? int.Parse(args[1]) : 0;
            if (exitCode == 0)
            {
                Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Uninstall\" + args[0], "DisplayName", args[0]);
                File.WriteAllText(Path.Combine(Path.GetTempPath(), args[0] + ".txt"), args[0]);
            }
            else
            {
                Console.Error.WriteLine($"{args[0]} could not be installed into {Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)}");
            }
            return exitCode;
        }
    }
}
