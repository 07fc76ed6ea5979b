namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.TurboTaxLive
{
    /// <summary>
    /// The result codes that the live tax advice screens hand to the interview, kept apart from
    /// the interview's own result codes.
    /// </summary>
    public static class UIActions
    {
        public const int Back = 5001;
        public const int Skip = 5002;
        public const int Show = 5003;
        public const int PaymentDone = 5004;
    }
}
