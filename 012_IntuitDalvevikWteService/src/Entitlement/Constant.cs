/*
 * Names the interview engine's step results, the "0" and "1" field values and the keys of
 * entitlement settings, all as string constants.
 */
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// The step results the interview engine reads back (their own names), form field values and entitlement setting keys.
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// Each result's value is its own name, so the engine compares these strings as they are
        /// written.
        /// </summary>
        public const string kEPRC_True = "kEPRC_True";
        public const string kEPRC_False = "kEPRC_False";
        public const string kEPRC_Unknown = "kEPRC_Unknown";
        public const string kEPRC_Done = "kEPRC_Done";
        public const string kEPRC_Button1 = "kEPRC_Button1";
        public const string kEPRC_Button2 = "kEPRC_Button2";
        public const string kEPRC_Button3 = "kEPRC_Button3";
        public const string kEPRC_Button4 = "kEPRC_Button4";

        /// <summary>
        /// Field values are kept as strings because form fields are written as text.
        /// </summary>
        public const string FieldValue0 = "0";
        public const string FieldValue1 = "1";

        public const string EngineId = "EngineId";
        /// <summary>
        /// These keys carry the EntitlementService type name as prefix, as DefaultPricesKey in that
        /// class does.
        /// </summary>
        public const string DiscountedValues = "Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementService.DiscountedValues";
        public const string IsClubMemberDiscountEnabled = "Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementService.IsClubMemberDiscountEnabled";
        public const string IsTTAADDiscountEnabled = "Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementService.IsTTAADDiscountEnabled";
    }
}
