namespace Intuit.Dalvevik.Wte.Service.EasyStep
{
    /// <summary>
    /// The result codes that EasyStep user controls hand to the interview when they end, kept apart
    /// from the interview's own result codes.
    /// </summary>
    public enum WteUCResultCode
    {
        UCDocumentAvailabilityEnd = 3001,
        UCUpgradeCriteriaMet
    }
}
