/*
 * Entry point builds a PartnerSetup from the command-line arguments and runs it on a
 * single-threaded apartment thread.
 */
using System;

namespace GALLAREN
{
    class Program
    {
        private static PartnerSetup partnerSetup = null;

        [STAThread]
        static void Main(string[] args)
        {
            partnerSetup = new PartnerSetup(args);
            partnerSetup.Run();
        }
    }
}
