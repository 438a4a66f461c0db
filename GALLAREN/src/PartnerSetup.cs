/*
 * Subclass of GenericSetup.Program that hands its arguments to the base constructor and runs
 * unchanged.
 */
namespace GALLAREN
{
    class PartnerSetup : GenericSetup.Program
    {
        internal PartnerSetup(string[] args) : base(args) { }

        public override void Run()
        {
            base.Run();
        }
    }
}
