/*
 * Metric event names and property keys shared by import tracking and zoom tracking, grouped by
 * kind of import and the step being measured. Event names say what is published; property
 * constants are dictionary keys whose values travel with an event. WpfFormViewModel in this
 * document, for example, fills ZOOM_TYPE and ZOOM_EVENT_SOURCE and publishes them under
 * ZOOM_EVENT. Values go out as literal text, so editing a value changes what reporting receives
 * even though the constant's name stays the same.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
  /// <summary>
  /// This file hosts constants of type string constant #and# literal strings which will be used
  /// in the Metric related activities(Event name, event context name, property name, property
  /// value, etc.).
  /// </summary>
  class MetricsConstants
  {
    /// <summary>
    /// Literal value for a property that does not apply to the current event.
    /// </summary>
    internal const string NOTAPPLICABLE        = "NotApplicable";
    internal const string IMPORT               = "Import";
    internal const string QUICKEN_IMPORT_EVENT = "ImportFromQuicken";
    internal const string QUICKBOOKS_IMPORT_EVENT = "ImportFromQuickBooks";
    internal const string MINT_IMPRESSION_EVENT  = "MintImpression";
    internal const string IMPORT_1099_DOCTYPE_ALL    = "1099All";
        #region Import Metrics Constants
        #region Common Import Metrics
        /// <summary>
        /// Property keys set on import events, describing the kind, mode and source of an import,
        /// its status and FI sign-in result, OII state, document counts and flags for started,
        /// installed, imported, skipped and cross-sell.
        /// </summary>
        internal const string IMPORT_PROPERTY_TYPE                   = "ImportType";
    internal const string IMPORT_PROPERTY_MODE                   = "ImportMode";
    internal const string IMPORT_PROPERTY_FROM                   = "ImportedFrom";
    internal const string IMPORT_PROPERTY_1099TYPE               = "TypeOf1099";
    internal const string IMPORT_PROPERTY_STATUS                 = "ImportStatus";
    internal const string IMPORT_PROPERTY_FINAME                 = "FIName";
    internal const string IMPORT_PROPERTY_FISIGNIN_STATUS        = "FISignInStatus";
    internal const string IMPORT_PROPERTY_OII_ENABLED            = "IsOIIEnabled";
    internal const string IMPORT_PROPERTY_OII_STATUS             = "OIIStatus";
    internal const string IMPORT_PROPERTY_AVAILABLE_DOCS_COUNT   = "DocsAvailableToImport";
    internal const string IMPORT_PROPERTY_IMPORTED_DOCS_COUNT    = "ImportedDocCount";
    internal const string IMPORT_PROPERTY_IMPORTED_DOCS_NAME_COUNT = "ImportedDocNames";
    internal const string IMPORT_PROPERTY_OII_FEEDBACK_SUBMISSION_STATUS  = "OIIFeebackSubmissionStatus";
    internal const string IMPORT_PROPERTY_OII_ERROR              = "Error";
    internal const string IMPORT_PROPERTY_STARTED                = "IsStarted";
    internal const string IMPORT_PROPERTY_INSTALLED              = "IsInstalled";
    internal const string IMPORT_PROPERTY_IMPORTED               = "IsImported";
    internal const string IMPORT_PROPERTY_SKIPPED                = "IsSkipped";
    internal const string IMPORT_PROPERTY_CROSS_SELL             = "IsCrossSell";
    #endregion

    #region W-2 Import EIN Metrics
    /// <summary>
    /// Properties for the W-2 EIN step: whether the value was typed in, the value entered and
    /// whether it was found.
    /// </summary>
    internal const string IMPORT_PROPERTY_EIN_MANUAL_ENTRY = "EnteredManually";
    internal const string IMPORT_PROPERTY_EIN_VALUE        = "EnteredEin";
    internal const string IMPORT_PROPERTY_EIN_FOUND        = "EinFound";
    #endregion

    #region 1099 Import MFA Metrics
    /// <summary>
    /// Separate events for the first MFA prompt and for later prompts, plus one event per outcome:
    /// invalid OFX, failure, success and invalid.
    /// </summary>
    internal const string IMPORT_1099_MFA_EVENT                         = "1099ImportMFA";
    internal const string IMPORT_1099_SUBSEQUENT_MFA_EVENT              = "1099ImportSubsequentMFA";
    internal const string IMPORT_1099_MFA_INVALID_OFX_FAILURE_EVENT     = "1099ImportMFAInvalidOFXFailure";
    internal const string IMPORT_1099_MFA_FAILURE_EVENT                 = "1099ImportMFAFailure";
    internal const string IMPORT_1099_MFA_SUCCESS_EVENT                 = "1099ImportMFASuccess";
    internal const string IMPORT_1099_MFA_INVALID_EVENT                 = "1099ImportMFAInvalid";
    /// <summary>
    /// Same text as IMPORT_PROPERTY_FINAME, so either constant writes the same property key.
    /// </summary>
    internal const string IMPORT_1099_FI_NAME_PROPERTY                  = "FIName";
    /// <summary>
    /// Property keys carrying choice-question and text-question MFA data on these events.
    /// </summary>
    internal const string IMPORT_1099_MFA_CHOICE_QUESTION_PROPERTY      = "MFAChoice";
    internal const string IMPORT_1099_MFA_TEXT_QUESTION_PROPERTY        = "MFAText";
    #endregion

    #region 1099 Import ReCaptcha Metrics
    /// <summary>
    /// Events for showing the ReCaptcha, receiving its token, closing its overlay and a ReCaptcha
    /// failure.
    /// </summary>
    internal const string IMPORT_1099_RECAPTCHA_EVENT                   = "1099ImportReCaptcha";
    internal const string IMPORT_1099_RECAPTCHA_TOKEN_EVENT             = "1099ImportReCaptchaToken";
    internal const string IMPORT_RECAPTCHA_OVERLAY_CLOSED_EVENT         = "1099ImportRecaptchaOverlayClosed";
    internal const string IMPORT_1099_RECAPTCHA_FAILURE_EVENT           = "1099ImportRecaptchaFailure";
    #endregion

    #region 1099 Import FISignIn Status Metric
    /// <summary>
    /// Two sign-in status events; the second is the one specific to OII.
    /// </summary>
    internal const string IMPORT_1099_FI_SIGN_STATUS = "1099ImportFISignInStatus";
    internal const string IMPORT_1099_FI_SIGN_STATUS_IN_OII = "1099ImportFISignInStatusInOII";
    #endregion
    #endregion //Import Metrics Constants
    #region Zoom Import Metrics Constants
    /// <summary>
    /// ZOOM_EVENT is the event name; ZOOM_TYPE and ZOOM_EVENT_SOURCE are its property keys, filled
    /// by the forms view model with In, Out or Reset and with "Forms Mode".
    /// </summary>
    internal const string ZOOM_EVENT = "ZoomEvent";
    internal const string ZOOM_TYPE = "ZoomType";
    internal const string ZOOM_EVENT_SOURCE = "ZoomEventSource";
        #endregion //Zoom Import Metrics Constants
    }
}
