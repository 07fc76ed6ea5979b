/*
 * Gathers the constants for e-commerce purchase code. They include logger tags and a separator,
 * field names for purchase data, and the auth, locale, content type and transaction id header
 * strings. They also include the entitlement and OII dialog type values and one form and field
 * identifier.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    internal class ECommerceConstants
    {
        internal const string LOGGER_TAG = "ECommercePurchase";
        internal const string LOGGER_TAG_ECommerce_WinForm = "ECommerce_WinForm";
        internal const string LOGGER_TAG_RT = "ECommerceRTPurchase";
        internal const string LOGGER_TAG_WALLET = "WalletTransaction";
        internal const string LOGGER_SEPERATOR = ":";
        /// <summary>
        /// These are field names for the purchase data, and PLATFORM_WIN is the value that pairs
        /// with the platform name. They are plain camel case names, so any change must keep the
        /// exact spelling the receiving side expects.
        /// </summary>
        internal const string ECOMMERCE_GET_DATA_PLATFORM = "platform";
        internal const string ECOMMERCE_GET_DATA_PLATFORM_WIN = "win";
        internal const string ECOMMERCE_GET_DATA_PRODUCT = "product";
        internal const string ECOMMERCE_GET_DATA_BUSINESS = "business";
        internal const string ECOMMERCE_GET_DATA_INDIVIDUAL = "individual";
        internal const string ECOMMERCE_GET_DATA_TAX_YEAR = "taxYear";
        internal const string ECOMMERCE_GET_DATA_MACHINE_ID = "machineId";
        internal const string ECOMMERCE_GET_DATA_FREE_STATES = "freeStates";
        internal const string ECOMMERCE_GET_DATA_ADDRESS = "address";
        internal const string ECOMMERCE_GET_DATA_SKU = "sku";
        internal const string ECOMMERCE_GET_DATA_ALREADY_INSTALLED_STATES = "alreadyInstalledStates";
        internal const string ECOMMERCE_GET_DATA_SELECTED_STATES = "selectedStates";
        internal const string ECOMMERCE_GET_DATA_EFILE_STATES = "efileStates";
        internal const string ECOMMERCE_GET_DATA_TARGET_SKU = "targetSKU";
        internal const string ECOMMERCE_GET_DATA_TAX_RETURN_ID = "taxReturnId";
        internal const string ECOMMERCE_GET_DATA_FED_FORMSET_ID = "fedFormsetId";
        internal const string ECOMMERCE_GET_DATA_CHANNEL = "channel";
        internal const string ECOMMERCE_GET_DATA_LICENSE_ID = "licenseId";
        internal const string ECOMMERCE_GET_DATA_VOUCHER_CODE = "voucherCode";
        internal const string ECOMMERCE_GET_DATA_GUEST_CHECKOUT = "selectedGuestCheckout";
        internal const string ECOMMERCE_GET_DATA_OII_HYDRATION_FLAG = "isOIIPersistenceEnabled";
        /// <summary>
        /// Configuration key name for the orchestration service auth key.
        /// </summary>
        internal const string ORCHESTRATION_SERVICE_AUTH_KEY = "OrchestrationService.AuthKey";
        /// <summary>
        /// Header line with one {0} slot for the key; the version is fixed at 1.0, so only the key
        /// varies, e.g. string.Format(AUTH_HEADER, key).
        /// </summary>
        internal const string AUTH_HEADER = "Authorization:Intuit_APIKey intuit_apikey = {0}, intuit_apikey_version = 1.0";
        internal const string INTUIT_LOCALE = "intuit_locale:en_US";
        internal const string CONTENT_TYPE_JSON = "application/json";
        /// <summary>
        /// Transaction id header with a {0} slot that needs string.Format before use, unlike
        /// INTUIT_LOCALE, whose value is fixed.
        /// </summary>
        internal const string INTUIT_TID = "intuit_tid:{0}";
        internal const string EntitlementSourceType = "ORDER";
        /// <summary>
        /// Dialog type values that separate a purchase flow from an order history flow.
        /// </summary>
        internal const string OiiDialogPurchaseType = "Purchase";
        internal const string OiiDialogOrderHistoryType = "OrderHistory";
        internal const string FORMID_FEFHDSUM = "FEFHDSUM";
        internal const string FEILDID_WEBPMT = "WEBPMT";
    }
}
