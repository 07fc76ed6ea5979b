/*
 * Reads feature switches and paths for the interview service from the WNTA configuration section
 * through ConfigManager. Every member is static. Most return a fixed fallback when that section is
 * missing: false, "ERROR" or an empty string. IsLockheedSupported also checks the contingency
 * controller for the given topic, and InterviewServiceLogFilePath lets the active logger adjust
 * the file name.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Fuego.WebPlayer;
using Intuit.Dalvevik.Wte.Service.Replatforming;
using System;
using System.Text;

namespace Intuit.Dalvevik.Wte.Service.Fuego.Services
{
    public class FuegoServiceConfig
    {
        private const string Lockheed_Supported_Config_Key = "Intuit.Dalvevik.Wte.Service.Fuego.IsLockheedSupported";

        //Logging level for Interview Service
        private const string Interview_Service_Logging_Level_Config_Key = "Intuit.Dalvevik.Wte.Service.Fuego.LoggingLevel";

        private const string Fuego_Topic_Path_Config_Key = "Intuit.Dalvevik.Wte.Service.Fuego.TopicPath";

        private const string Interview_Service_Log_File_Name_Config_Key = "Intuit.Dalvevik.Wte.Service.Fuego.ISLogFileName";

        private const string Current_Year_App_Data_Dir_Config_Key = "Intuit.Dalvevik.Wte.Common.TaxYearConst.CyAppDataDir";

        private const string Replatform_User_State_File_Name_Config_Key = "Intuit.Dalvevik.Wte.Service.Replatforming.ReplatformUserStateFileName";
        /// <summary>
        /// Returns false when the key is absent.
        /// </summary>
        public static bool IsFuegoServiceSupported()
        {
            String key = "Intuit.Dalvevik.Wte.Service.Fuego.IsFuegoServiceSupported";

            return ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(key, false);
        }

        /// <summary>
        /// True only when the config flag is on and the contingency for this topic is off. A flag
        /// of true with contingency false gives true, and every other combination gives false. Both
        /// values are logged at Info on each call.
        /// </summary>
        public static bool IsLockheedSupported(string topicName)
        {
            var wntaConfiguration = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            if (wntaConfiguration == null)
                return false;

            bool cofigValue = wntaConfiguration.GetBoolean(Lockheed_Supported_Config_Key, false);
            bool experimentState = LockheedContingencyController.Instance.IsContingencyEnabled(topicName);
            Logger.Instance().Log(LogLevel.Info,
                "Lockheed Supported: ConfigVal:" + cofigValue.ToString() + " experiment Val :"+ experimentState.ToString());
            return cofigValue && !experimentState;
        }

        /// <summary>
        /// Falls back to "ERROR" both when the section is missing and when the key is absent.
        /// </summary>
        public static string InterviewServiceLoggingLevel()
        {
            var wntaConfiguration =  ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            if (wntaConfiguration == null)
                return "ERROR";

            return wntaConfiguration.GetString(Interview_Service_Logging_Level_Config_Key, "ERROR");
        }

        public static string FuegoTopicPath()
        {
            var wntaConfiguration = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            if (wntaConfiguration == null)
                return string.Empty;

            return wntaConfiguration.GetString(Fuego_Topic_Path_Config_Key, string.Empty);
        }

        /// <summary>
        /// Builds the path by plain concatenation with no separator inserted, so for
        /// application-data folder F, prefix P and name N the result is F+P+N, and P must carry its
        /// own separators. The prefix defaults to TaxYearConst.CyAppDataDir and the name to
        /// "TTWinInterviewServiceDefault.log".
        /// </summary>
        public static string InterviewServiceLogFilePath()
        {
            const String pathFormat = @"{0}{1}{2}";

            var wntaConfiguration = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            if (wntaConfiguration == null)
                return string.Empty;

            string logFilePrefix = wntaConfiguration.GetString(Current_Year_App_Data_Dir_Config_Key, TaxYearConst.CyAppDataDir);
            string logFileName = wntaConfiguration.GetString(Interview_Service_Log_File_Name_Config_Key, "TTWinInterviewServiceDefault.log");

            // Only a LoggingTraceListener can rewrite the file name; any other logger leaves the
            // configured name as it is.
            var logger = Logger.Instance() as LoggingTraceListener;
            if (logger != null)
            {
                logFileName = logger.LogFileName(logFileName);
            }

            return string.Format(pathFormat, Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), logFilePrefix, logFileName);
        }

        /// <summary>
        /// An empty string means no name is configured or the section is missing.
        /// </summary>
        public static string ReplatformUserStateFileName()
        {
            var wntaConfiguration = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            if (wntaConfiguration == null)
                return string.Empty;

            return wntaConfiguration.GetString(Replatform_User_State_File_Name_Config_Key, string.Empty);
        }
    }
}
