/*
 * Lazily creates one shared MEF parser and forwards request bodies to it. At construction the
 * parser gets a log file path under the user's application data folder, the Info log level and a
 * callback client. Each request reads the partition size from configuration and the federal
 * formset id from the resolved tax data model service.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System;
using System.Text;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Map.Base;
using System.Linq;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Service.Converters
{
    /// <summary>
    ///  Singleton for MEF Form ML Manager.
    /// </summary>
    public sealed class MEFFormMLManager
    {
        private static MEFFormMLManager instance;

        private const string TransactionPartitionSize = "Intuit.Dalvevik.Wte.Service.Import.TransactionPartitionSize";
        /// <summary>
        /// Starts at 200 and is overwritten by each configured value, so that value becomes the
        /// fallback for later calls.
        /// </summary>
        private int defaultChunkSize = 200;
        private const string LogFileName = @"\MEFFormMLConverters.log";
        private const string MEF_LogFileName_App_Data_Dir_Config_Key = "Intuit.Dalvevik.Wte.Service.Fuego.MEFLogFileName";

        private MEFParser parserInstance = new MEFParser();

        private MEFFormMLManager()
        {
            MEFParserProperties parserProperties = new MEFParserProperties();
            // If the configuration is unavailable the parser receives an empty log path.
            parserProperties.SetMEFLogFilePath(getMefFormmlLogFilePath());
            parserProperties.SetLogLevel(LogLevel.Info.ToString());
            parserProperties.SetTKEClient(new MEFParserTKEClientCallback());
            parserInstance.InitializeMEFClient(parserProperties);
        }

        private string getMefFormmlLogFilePath()
        {
            string logfilejoin = "{0}{1}";
            string UserAppDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + TaxYearConst.CyAppDataDir;
            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            if (config == null)
            {
                return string.Empty;
            }
            // The configured name falls back to the default; a logging trace listener, when
            // present, may rewrite it.
            string logFileName = config.GetString(MEF_LogFileName_App_Data_Dir_Config_Key, LogFileName);
            LoggingTraceListener listener = Logger.Instance() as LoggingTraceListener;
            if (listener != null)
            {
                logFileName = listener.LogFileName(logFileName);
            }
            // Plain concatenation, so the name supplies the separator, as the default's leading
            // backslash does: the application data path plus the year directory plus
            // "\MEFFormMLConverters.log".
            return string.Format(logfilejoin,
               UserAppDataPath, logFileName);
        }

        /// <summary>
        /// Gets the response from MEF client.
        /// </summary>
        internal string GetResponse(string requestBody)
        {
            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            if (config != null)
            {
                // Read again on every call, so a configuration change takes effect on the next
                // request.
                defaultChunkSize = config.GetInteger(TransactionPartitionSize, defaultChunkSize);
            }
            ITaxDataModelService ettaxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
            return parserInstance.GetResponse(requestBody, defaultChunkSize, ettaxDataModelService.FederalFormsetId);
        }
        

        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static MEFFormMLManager Instance
        {
            get
            {
                // The first access builds the manager, which initializes the parser once; later
                // accesses reuse it.
                if (instance == null)
                {
                    instance = new MEFFormMLManager();
                }
                return instance;
            }
        }
    }
}
