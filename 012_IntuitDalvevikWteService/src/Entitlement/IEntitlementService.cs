namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// What the product is entitled to (edition, states, extras), and the prices of what it is not.
    /// </summary>
    public interface IEntitlementService
    {
        VariantConst.EditionNames EntitledEdition { get; }
        string MachineId { get; }
        CommerceContext GetGenericContextForCurrentTaxReturn();
        EntitlementResponse GetSpecificPrices(CommerceContext context);
        string GetSingleItemPrice(ICommerceItem item);
        bool IsEntitled(ICommerceItem item);
        bool IsStateEntitled(string formsetId);
        bool IsTrial();
        int GetAvailableFreeStates();
        bool GrantFreeStateEntitlement(string formsetId);
        bool IsTTLiveEnabled();
        bool IsUpgradable();
        bool IsClubMemberRetailer();
        bool IsVoucherValidForDiscount();
        void sendVoucherMetrics(string action, string result, string intuitTid, string voucherName);
        ECommerceAddress GetBillingAddress();
    }
}
