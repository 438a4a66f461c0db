namespace OfferServiceBLL.WizardFramework
{
    /// <summary>
    /// Wizard settings that the offer installation reads; AppEsteemFlowEnable is set there when the
    /// flow is supported.
    /// </summary>
    public class WizardConfig
    {
        public bool SupportAppEsteemFlow { get; set; }

        public bool AppEsteemFlowEnable { get; set; }
    }
}
