namespace Intuit.Dalvevik.Wte.Service.EasyStep.States
{
    /// <summary>
    /// Whether a state is entitled, and its price ("-1" when the price service named none).
    /// </summary>
    public class EntitlementPurchaseDetails
    {
        public bool Entitled { get; set; }

        public string Price { get; set; }
    }
}
