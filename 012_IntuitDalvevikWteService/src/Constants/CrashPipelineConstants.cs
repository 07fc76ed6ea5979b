/*
 * Collects the string constants for crash reporting. They cover configuration keys for auth keys
 * and upload endpoints, header format strings, XPath expressions into the reporter service
 * configuration, and a reporter query string. They also cover log folder names, a WMI query and
 * custom field names for exception details.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    internal class CrashPipelineConstants
    {
        // AUTH SERVICE KEY
        internal const string CRASHTOES_AUTH_KEY = "CrashToElastic.AuthKey";
        internal const string CRASHTOS3_AUTH_KEY = "CrashToS3.AuthKey";

        // API CONSTANTS
        internal const string AUTH_HEADER = "Authorization:Intuit_APIKey intuit_apikey = {0}";
        /// <summary>
        /// Each header string is written as name:value with a {0} slot, so string.Format with the
        /// value, for example a file path, gives one complete header line.
        /// </summary>
        internal const string FILE_PATH = "filePath:{0}";
        internal const string INTUIT_TID = "intuit_tid:{0}";
        internal const string CONTENT_TYPE_JSON = "application/json";

        // REPORTER VARIABLE CONSTANTS
        internal const string ReporterServiceConfig = "Intuit.Dalvevik.Wte.Service.Reporter.ProblemReporterService.Config";
        /// <summary>
        /// Each XPath begins with //, which matches the named element at any depth of the
        /// configuration document, not only directly under the root.
        /// </summary>
        internal const string ReporterServiceConfigLogFileXPath = "//LoggerPath";
        internal const string ReporterServiceConfigInstallLogFileXPath = "//InstallLoggerPath";
        internal const string ReporterServiceConfigEntitlementFileXPath = "//EntitlementPath";
        internal const string ReporterServiceConfigUserConfigFileXPath = "//UserConfigPath";
        internal const string ReporterServiceConfigPerWinINIFileXPath = "//PerWinINIPath";
        internal const string QuickBooksSDKLogFilePath = "//QuickBooksSDKLogFilePath";
        internal const string ESDLoggerPath = "//ESDLoggerPath";
        /// <summary>
        /// The placeholders here are named, not numbered, so they must be replaced by name; passing
        /// this string to string.Format would throw FormatException.
        /// </summary>
        internal const string ReporterParamters = "?reporttype=error&actionoverride=lookup&errorcode={ErrorCode}&product={ProductName}&version={ProductVersion}&subproduct={SubproductName}&release={ProductRelease}";
        
        // METHOD VARIABLE CONSTANTS
        internal const string tempFolder = @"\CrashAnalysisDump";
        /// <summary>
        /// Each folder name begins with a backslash, so appending it directly to a directory path
        /// that has no trailing separator yields a subfolder path.
        /// </summary>
        internal const string errorLogFolder = @"\ErrorLogs";
        internal const string installerLogFolder = @"\InstallerLogs";
        internal const string esdLogFolder = @"\ESDLogs";
        internal const string basicLogFolder = @"\Basic";
        internal const string uuid = "UUID";
        /// <summary>
        /// WQL query against the WMI system product class; the uuid constant above names the single
        /// property it selects.
        /// </summary>
        internal const string queryForSystemProductInfo = "SELECT UUID FROM Win32_ComputerSystemProduct";

        internal const string endPointOfS3Gateway = "Endpoint.UploadPayloadtoS3";
        internal const string endPointOfESGateway = "Endpoint.UploadReportToES";
        internal const string AutoSendCrashReportConfigName = "AutoSendCrashReport";
        internal const string productPackageCodeKey = "Options.PackageCode";
        internal const string problemReporterUrlKey = "OnLine.ProblemReporter";
        internal const string problemReporterSupportUrlKey = "OnLine.ProblemReporterSupport";
        internal const string problemReporterSupportUrlDefault = "http://www.vendor.example/contact/";
        internal const string problemReporterPrivacyUrlKey = "OnLine.ProblemReporterPrivacy";
        internal const string problemReporterPrivacyUrlDefault = "http://www.vendor.example/privacy/";
        internal const string operatingSystemCustomField = "OperatingSystem";
        internal const string reportSourceCustomField = "ReportSource";
        internal const string stackTraceCustomField = "StackTrace";
        internal const string innerExceptionCustomField = "InnerException";
        internal const string targetSiteCustomField = "TargetSite";
        internal const string exceptionSourceCustomField = "ExceptionSource";
        
        internal const string LOGGER_TAG = "CrashPipeline";
    }
}
