/*
 * Keeps local partner (FI) data in step with the import service. A checksum fetched from the
 * service is compared with one saved in user preferences, and partner data is fetched again only
 * when they differ or the local file is missing. A debug flag picks one of two layouts: a single
 * fiinfo.xml file, or a summary file fi-summary.xml plus per-partner details fetched on demand and
 * cached in memory. Static fields shared by all calls hold the summary text, the details cache and
 * whether the last summary download reached disk. The class also validates an old-style fiinfo.xml
 * file and runs EIN lookups.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using System.Xml.XPath;
using System.Windows.Threading;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    public class ImportRegistryManager
    {
        #region private members
        private const string kFIInfoName = "fiinfo.xml";
        private const string kFIInfoSummaryName = "fi-summary.xml";
        private const string kFICheckSumElementXPath = "//fichecksum";
        private const string kFICheckSumUserPreference = "Intuit.Dalvevik.Wte.Service.Import.FIInfoChecksum";
        /// <summary>
        /// Cached summary text. Empty means it has not been loaded yet, so
        /// GetFIRegistrySummaryResponse reads the file, while UpdateFIRegistrySummary overwrites
        /// it.
        /// </summary>
        private static string myFIRegistrySummary = string.Empty;
        /// <summary>
        /// Partner details keyed by fiId. The map is emptied by every summary update and by each
        /// UpdateFIInfo run in the new layout, so details are fetched again afterwards.
        /// </summary>
        private static Dictionary<string, string> myFIRegistryDetailsMap = new Dictionary<string, string>();
        /// <summary>
        /// Set only when a downloaded summary was written to disk. UpdateFIInfo reads it so that
        /// falling back to an existing file does not record the new checksum.
        /// </summary>
        private static bool myFIRegistrySummaryStored = false;
        #endregion

        #region internal routines
        /// <summary>
        /// Returns whether partner data was refreshed. If the import service cannot be resolved,
        /// the update stays enabled; if the debug configuration disables it, the method returns
        /// false before any request.
        /// </summary>
        internal static bool UpdateFIInfo()
        {
            bool updated = false;
            bool enableFIInfo = true;
            IImportService importService = Ioc.Resolve<IImportService>();
            if (importService != null)
            {
                enableFIInfo = importService.DebugConfiguration.IsFIIInfoUpdateEnabled;
            }
            if (!enableFIInfo)
            {
                return updated;
            }

            EventMediator.Publish(ServiceEvents.Progress, null, new ProgressEventArgs("import", "Updating Partner Information..."));

            //check if fi info needs update
            IBaseConfiguration pref = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            // Both values may be empty: the checksum is empty when the service response is empty
            // or not XML. If stored and new values are both empty they compare equal, and only a
            // missing file triggers a download.
            string storedChecksum = pref.GetString(kFICheckSumUserPreference, string.Empty);
            string newChecksum = GetFIInfoCheckSum();
            bool downloaded = false;

            IImportService service = Ioc.Resolve<IImportService>();
            // The file name is appended with no separator, so the writable path must already end
            // in one for the file to land inside that folder.
            string fiInfo_Info_Path= service.GetWritableImportPath();
            // With the new FI import the partner summary is read from fi-summary.xml.
            if (service.DebugConfiguration.UseNewFIImport)
            {
                fiInfo_Info_Path += kFIInfoSummaryName;
                if (storedChecksum != newChecksum || !File.Exists(fiInfo_Info_Path))
                {
                    // Here updated can be true even when the summary was only reread from an
                    // existing file, so downloaded comes from the stored flag instead.
                    updated = UpdateFIRegistrySummary();
                    downloaded = myFIRegistrySummaryStored;
                } 
                // This runs whether or not an update happened, so every call forces partner
                // details to be fetched again.
                myFIRegistryDetailsMap.Clear(); // clear the map
            }
            else // Otherwise the partner information is read from fiinfo.xml
            {
                fiInfo_Info_Path += kFIInfoName;
                if (storedChecksum != newChecksum || !File.Exists(fiInfo_Info_Path))
                {
                    updated = GetFIInfoFile();
                    downloaded = updated;
                }                
            }
            // The checksum is saved only after a successful write with a non-empty checksum, so a
            // failed download is retried on the next call.
            if (downloaded && !string.IsNullOrEmpty(newChecksum))
            {
                pref.SetString(kFICheckSumUserPreference, newChecksum);
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, pref);
            }
            return updated;
        }
        #endregion

        /// <summary>
        /// Returns the partner file path, or empty when partner import is off in configuration. It
        /// checks the writable copy first, then the configured initial copy, and returns empty with
        /// a warning when neither exists.
        /// </summary>
        internal static string GetPartnerDatabasePath()
        {
            string fiInfo_Info_Path = string.Empty;
            string fiInfo_Info_Name = string.Empty;

            IImportService service = Ioc.Resolve<IImportService>();
            if (service.DebugConfiguration.UseNewFIImport)
            {
                fiInfo_Info_Name = kFIInfoSummaryName;
            }
            else
            {
                fiInfo_Info_Name = kFIInfoName;
            }
            if (ConfigManager.GetBoolean(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Import.EnablePartnerImport", false))
            {                
                fiInfo_Info_Path = service.GetWritableImportPath();
                fiInfo_Info_Path += fiInfo_Info_Name;
                if (!File.Exists(fiInfo_Info_Path))
                {
                    IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
                    fiInfo_Info_Path = string.Empty;
                    // Like the writable path, the configured initial path gets the file name
                    // appended directly.
                    fiInfo_Info_Path = config.GetString("Intuit.Dalvevik.Wte.Service.Import.InitialPartnerDataBasePath", string.Empty);
                    fiInfo_Info_Path += fiInfo_Info_Name;

                    if (!File.Exists(fiInfo_Info_Path))
                    {
                        Logger.Instance().Warn("ImportRegistryManager.GetPartnerDatabasePath Default FIInfo file not found,File=" + fiInfo_Info_Path);
                        fiInfo_Info_Path = string.Empty;
                    }
                }
            }
            return fiInfo_Info_Path;
        }

        #region public methods
        /// <summary>
        /// In the old layout there is no summary, so empty is returned. Otherwise the file is read
        /// only while the cached text is empty; after that only UpdateFIRegistrySummary replaces
        /// it.
        /// </summary>
        public static string GetFIRegistrySummaryResponse()
        {
            IImportService service = Ioc.Resolve<IImportService>();
            if (!service.DebugConfiguration.UseNewFIImport)
            {
                return string.Empty;
            }
            string fiInfo_Info_Path = service.GetWritableImportPath() + kFIInfoSummaryName;

            if (string.IsNullOrEmpty(myFIRegistrySummary) && File.Exists(fiInfo_Info_Path))
            {
                using (StreamReader sr = File.OpenText(fiInfo_Info_Path))
                {
                    myFIRegistrySummary = sr.ReadToEnd();
                }
            }
            return myFIRegistrySummary;
        }

        /// <summary>
        /// On a cache miss the details are fetched and cached. A failed fetch is not cached, so the
        /// next call for the same fiId asks the service again.
        /// </summary>
        public static string GetFIResgistryDetailResponse(string fiId)
        {
            if (string.IsNullOrEmpty(fiId))
            {
                return string.Empty;
            }
            if (!myFIRegistryDetailsMap.ContainsKey(fiId) && !UpdateFIRegistryDetails(fiId))
            {
                return string.Empty;
            }
            return myFIRegistryDetailsMap[fiId];
        }
        #endregion

        #region interal methods
        /// <summary>
        /// Asks the service for one partner's details and stores them in the cache, replacing any
        /// earlier entry for that fiId. The fiId is escaped into the query, for example "a b"
        /// becomes "?fiId=a%20b".
        /// </summary>
        public static bool UpdateFIRegistryDetails(string fiId)
        {
            IImportService service = Ioc.Resolve<IImportService>();
            EventMediator.Publish(ServiceEvents.Progress, null, new ProgressEventArgs("fiinfo", "Updating Partner Details..."));
            string strReq = string.Format("?fiId={0}", Uri.EscapeDataString(fiId));
            // An empty SecureString is passed for the key parameter and disposed right after the
            // call.
            SecureString qbScanKey = new SecureString();
            string result = service.GetResponse(ImportRequestType.GetFIInfoDetail, string.Empty, strReq, qbScanKey, string.Empty, string.Empty);
            qbScanKey.Dispose();
            if (string.IsNullOrEmpty(result))
            {
                return false;
            }
            string decodedResult = string.Empty;
            try
            {
                // The text is turned into bytes with Encoding.Default and those bytes are reread
                // as UTF-8, so the cached value is the reinterpreted text, not the raw response.
                byte[] byteArray = Encoding.Default.GetBytes(result);
                decodedResult = Encoding.UTF8.GetString(byteArray);
            }
            catch(Exception e)
            {
                Logger.Instance().Error(e);
                return false;
            }
            myFIRegistryDetailsMap[fiId] = decodedResult;
            return true;
        }

        /// <summary>
        /// Applies only to the old layout. An existing fiinfo.xml whose /fi_info root yields no
        /// value is deleted, and that includes a file that does not parse, because
        /// ExtractXmlElement then returns empty. The deleted file counts as missing, so the next
        /// UpdateFIInfo downloads it again. Read or delete errors are logged and the file is left
        /// in place.
        /// </summary>
        public static void VerifyAndDeleteInvalidFIInfoFile()
        {
            if (Ioc.Resolve<IImportService>().DebugConfiguration.UseNewFIImport)
            {
                return;
            }
            string fiInfo_Info_Path = Ioc.Resolve<IImportService>().GetWritableImportPath() + kFIInfoName;

            if (!File.Exists(fiInfo_Info_Path))
            {
                Logger.Instance().Warn("ImportRegistryManager.VerifyAndDeleteInvalidFIInfoFile FIInfo file not found,File=" + fiInfo_Info_Path);
                return;
            }
            try
            {
                StreamReader sr = File.OpenText(fiInfo_Info_Path);

                string profileContents = sr.ReadToEnd();
                sr.Close();

                //apply xpath query
                string ext = ExtractXmlElement(profileContents, "/fi_info");

                if (string.IsNullOrEmpty(ext))
                {
                    Logger.Instance().Warn("ImportRegistryManager.VerifyAndDeleteInvalidFIInfoFile Invalid FIInfo.xml file found, Deleting it");
                    File.Delete(fiInfo_Info_Path);
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Warn("ImportRegistryManager.IsInvalidFIInfoFilePresent exception raised during validation of fiinfo file=" + fiInfo_Info_Path);
                Logger.Instance().Warn(e);
            }

        }
        /// <summary>
        /// The request type depends on the layout; both responses are expected to be XML carrying a
        /// fichecksum element. An empty or unparsable response gives an empty checksum.
        /// </summary>
        private static string GetFIInfoCheckSum()
        {
            IImportService service = Ioc.Resolve<IImportService>();
            string checksum = string.Empty;
            SecureString qbScanKey = new SecureString();
            if (service.DebugConfiguration.UseNewFIImport)
            {
                checksum = service.GetResponse(ImportRequestType.GetFIInfoSummaryCheckSum, string.Empty, string.Empty, qbScanKey, string.Empty, string.Empty);
            }
            else
            {
                checksum = Ioc.Resolve<IImportService>().GetResponse(ImportRequestType.GetCheckSum, string.Empty, string.Empty, qbScanKey, string.Empty, string.Empty);
            }
            qbScanKey.Dispose();
            return ExtractXmlElement(checksum, kFICheckSumElementXPath);
        }

        /// <summary>
        /// Downloads the full fiinfo content and overwrites the local file. Returns true only when
        /// a non-empty response was written; an empty response leaves any existing file untouched.
        /// </summary>
        internal static bool GetFIInfoFile()
        {
            bool updated = false;

            EventMediator.Publish(ServiceEvents.Progress, null, new ProgressEventArgs("fiinfo", "Updating Partner Information..."));

            SecureString qbScanKey = new SecureString();
            string fiInfo = Ioc.Resolve<IImportService>().GetResponse(ImportRequestType.GetFIInfoFile, string.Empty, string.Empty, qbScanKey, string.Empty, string.Empty);
            qbScanKey.Dispose();
            if (!string.IsNullOrEmpty(fiInfo))
            {
                string fiInfo_Info_Path = string.Empty;
                try
                {
                    fiInfo_Info_Path = Ioc.Resolve<IImportService>().GetWritableImportPath() + kFIInfoName;
                    //write this content to the file
                    using (TextWriter tw = File.CreateText(fiInfo_Info_Path))
                    {
                        tw.Write(fiInfo);
                    }
                    updated = true;
                }
                catch (Exception e)
                {
                    Logger.Instance().Warn("ImportService.GetFIInfoFile writing " + fiInfo_Info_Path);
                    Logger.Instance().Warn(e);
                }
            }
            return updated;
        }

        /// <summary>
        /// Returns the trimmed string value of the first node matching the XPath, with newlines
        /// removed, or empty when nothing matches or the input fails to parse. The same empty
        /// result covers a null input, since the resulting exception is caught and logged.
        /// </summary>
        private static string ExtractXmlElement(string xmlStr, string XPathExpr)
        {
            string result = string.Empty;
            try
            {
                // ASCII encoding turns every non-ASCII character into '?', so only ASCII content
                // survives unchanged.
                byte[] byteArr = Encoding.ASCII.GetBytes(xmlStr);
                MemoryStream memoryStream = new MemoryStream(byteArr);

                XPathDocument xpathDoc = new XPathDocument(memoryStream);
                XPathNavigator navigator = xpathDoc.CreateNavigator();
                XPathNavigator fcsNav = navigator.SelectSingleNode(XPathExpr);
                // A node's value joins all its descendant text. For example, "<r><fichecksum>\r\n
                // abc \r\n</fichecksum></r>" gives "abc" on a platform whose newline is "\r\n".
                result = (fcsNav != null && fcsNav.Value != null) ? fcsNav.Value.Replace(Environment.NewLine, "").Trim() : string.Empty;
            }
            catch(Exception e)
            {
                Logger.Instance().Warn("ImportService.ExtractXmlElement using " + XPathExpr);
                Logger.Instance().Warn(e);
            }
            return result;

        }

        /// <summary>
        /// Clears the details cache and the stored flag before fetching, so stale details never
        /// outlive a summary refresh. A non-empty response is cached in memory and then written to
        /// disk. An empty response falls back to the existing file, which sets updated but not the
        /// stored flag. The method returns false when neither source is usable.
        /// </summary>
        internal static bool UpdateFIRegistrySummary()
        {
            bool updated = false;
            EventMediator.Publish(ServiceEvents.Progress, null, new ProgressEventArgs("fiinfo", "Updating Partner Information..."));
            string fiInfo_Info_Path = Ioc.Resolve<IImportService>().GetWritableImportPath() + kFIInfoSummaryName;

            myFIRegistryDetailsMap.Clear();
            myFIRegistrySummaryStored = false;
            SecureString qbScanKey = new SecureString();
            string qbSummary = Ioc.Resolve<IImportService>().GetResponse(ImportRequestType.GetFIInfoSummary, string.Empty, string.Empty, qbScanKey, string.Empty, string.Empty);
            qbScanKey.Dispose();
            if (!string.IsNullOrEmpty(qbSummary))
            {
                myFIRegistrySummary = qbSummary;
                try
                {
                    //write this content to the file
                    using (TextWriter tw = File.CreateText(fiInfo_Info_Path))
                    {
                        tw.Write(qbSummary);
                    }
                    // If the write throws, the new summary stays cached in memory, but updated and
                    // the stored flag remain false.
                    updated = true;
                    myFIRegistrySummaryStored = true;
                }
                catch (Exception e)
                {
                    Logger.Instance().Warn("ImportService.UpdateFIRegistrySummary writing " + fiInfo_Info_Path);
                    Logger.Instance().Warn(e);
                }
            }
            else if (string.IsNullOrEmpty(qbSummary) && File.Exists(fiInfo_Info_Path))
            {
                try
                {
                    using (StreamReader sr = File.OpenText(fiInfo_Info_Path))
                    {
                        myFIRegistrySummary = sr.ReadToEnd();
                    }
                    updated = true;
                }
                catch (Exception e)
                {
                    Logger.Instance().Warn(string.Format("ImportService.UpdateFIRegistrySummary reading {0}", fiInfo_Info_Path));
                    Logger.Instance().Warn(e);
                }
            }
            return updated;
        }

        /// <summary>
        /// Returns the raw service response, or empty for an empty EIN without calling the service.
        /// Dashes are stripped before escaping, so "12-3456789" is sent as "?ein=123456789".
        /// </summary>
        internal static string GetEINLookupResponseXml(string ein)
        {
            if (string.IsNullOrEmpty(ein)) return string.Empty;

            EventMediator.Publish(ServiceEvents.Progress, null, new ProgressEventArgs("EIN", "Looking up EIN..."));

            ein = ein.Replace("-", "");
            string additionalParameters = string.Format("?ein={0}", Uri.EscapeDataString(ein));
            SecureString qbScanKey = new SecureString();
            string response = Ioc.Resolve<IImportService>().GetResponse(ImportRequestType.EinLookup, string.Empty, additionalParameters, qbScanKey, string.Empty, string.Empty);
            qbScanKey.Dispose();
            return response;
        }
        #endregion
    }
}
