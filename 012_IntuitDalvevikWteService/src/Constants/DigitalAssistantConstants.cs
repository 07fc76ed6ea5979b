/*
 * Holds two logger tags and the log messages for the digital assistant experiment: enabled,
 * disabled, and two error prefixes that end in a colon and space so exception text can follow
 * them.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    internal class DigitalAssistantConstants
    {
         internal const string LOGGER_TAG = "Digital_Assistant_Info";
         internal const string LOGGER_TAG_WIDGET = "DigitalAssistant";
         internal const string LOGGER_FEATURE_ENABLED_MSG = "Digital Assistant Experiment Enabled";
         internal const string LOGGER_FEATURE_DISABLED_MSG = "Digital Assistant not enabled or experiment file not found";
         internal const string LOGGER_FETCH_ERROR = "Error in FetchTDAExperimentStatus: ";
         internal const string LOGGER_PARSE_ERROR = "Error on DigitalAssistant Experiment Payload Deserializes to the specified object type: ";
    }
}
