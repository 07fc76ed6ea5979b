/*
 * Holds the logger tag and fixed log messages for activation by OII. The messages come in enabled
 * and disabled pairs for the feature itself, the skip now button, the feedback link and guest
 * login.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    internal class ActivationByOIIConstants
    {
        internal const string LOGGER_TAG = "Activation_By_OII";
        internal const string LOGGER_FEATURE_ENABLED_MSG = "Activation by OII is enabled";
        internal const string LOGGER_FEATURE_DISABLED_MSG = "Activation by OII is disabled";
        /// <summary>
        /// This prefix ends in a colon and a space, so error text appended after it reads as one
        /// line.
        /// </summary>
        internal const string LOGGER_FETCH_ERROR = "Error in fetching exp status: ";
        internal const string LOGGER_SKIP_NOW_ENABLED_MSG = "Skip now button is enabled";
        internal const string LOGGER_SKIP_NOW_DISABLED_MSG = "Skip now button is disabled";
        internal const string LOGGER_FEEDBACKLINK_ENABLED = "Feedback link enabled";
        internal const string LOGGER_FEEDBACKLINK_DISABLED = "Feedback link disabled";
        internal const string LOGGER_GUEST_LOGIN_ENABLED = "Guest Login enabled";
        internal const string LOGGER_GUEST_LOGIN_DISABLED = "Guest Login disabled";
    }
}
