namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Texts of the entitlement and purchase prompts.
    /// </summary>
    public static class EntitlementPrompts
    {
        public const string SaveFileBeforeUpdating = "Your return must be saved before you continue. Click OK to save it now.";
        public const string ActivateState = "Activating this state uses one of your state returns. Do you want to continue?";
        /// <summary>
        /// {0} is the discount.
        /// </summary>
        public const string DiscountMessage = "Discount of ${0}";
    }
}
