/*
 * Holds feature name strings grouped by area: crash pipeline, activation, uploads, discount
 * vouchers, WinForm switches, activation by OII and the live workflow. One URL hydration name sits
 * outside the region.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    /// <summary>
    /// Most members are internal; only enableTTLive is public, so it alone is visible outside this
    /// assembly.
    /// </summary>
    public class PMCSConstants
    {        
        #region GetIsFeatureEnabled constants
        /// <summary>
        /// Casing differs between entries, e.g. productlaunch, crashpipelineES and OLT, so a
        /// case-sensitive match against any of them needs its exact spelling.
        /// </summary>
        internal const string productLaunch = "productlaunch";
        internal const string crashPipelineES = "crashpipelineES";
        internal const string crashPipelineS3 = "crashpipelineS3";
        internal const string productActivation = "productactivation";
        internal const string win7Message = "winsevenmessaging";

        internal const string refundTransferContingencyEnabled = "refundTransferContingencyEnabled";

        internal const string diagnosticFileUpload = "diagnosticfileupload";
        internal const string OLT = "OLT";
        internal const string qbAndDocServiceUpload = "QBandDocServiceUpload";
        internal const string disablehardwareacceleration = "disablehardwareacceleration";
        internal const string fdpexternalbrowser = "fdpexternalbrowser";

        internal const string w2importvalidation = "w2importvalidation";
        internal const string upgradeLicenseContingency = "upgradeLicenseContingency";

        internal const string disableCMVDiscountVouchers = "disableCMVDiscountVouchers";
        internal const string disableTTADiscountVouchers = "disableTTADiscountVouchers";
        internal const string enableECommerceWinForm = "enableECommerceWinForm";
        internal const string enableOIIWinForm = "enableOIIWinForm";
        internal const string enableIDOWinForm = "enableIDOWinForm";
        // Guide Tour
        internal const string howitworksvideolink = "howitworksvideolink";

        // Activation By OII
        internal const string activationbyoii = "activationbyoii";
        internal const string skipnowInOIIActivation = "skipnowInOIIActivation";
        internal const string feedbackInOIIActivation = "feedbackInOIIActivation";
        internal const string guestCheckoutDisabled = "guestCheckoutDisabled";

        // TT Blaze Workflow
        public const string enableTTLive = "enableTTLive";
        #endregion

        /// <summary>
        /// Declared outside the GetIsFeatureEnabled region, unlike every other name in the class.
        /// </summary>
        internal const string enableURLHydration = "enableURLHydration";
    }
}
