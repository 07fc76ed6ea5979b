/*
 * Downloads a forms-availability XML file for one formset id into a configured temp folder, loads
 * it into an XmlDocument and answers date queries from it. The constructor resolves and creates
 * the folder, deletes any old copy, then publishes a download command through DeliveryMediator
 * carrying a WebClientWithTimeout, the URL and the target path. The static DownloadXmlFile matches
 * that handler shape and performs the download from those arguments. Loading runs right after
 * publishing, so the file must exist by then, and any failure is only logged. getDate then reads
 * the loaded document and refreshes the public timestamp.
 */
#region Using


using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Map;
using System.Threading;
using System;
using System.Net.NetworkInformation;
using System.Xml;
using System.IO;
using Intuit.Dalvevik.Map.Net;
using System.Reflection;

#endregion

namespace Intuit.Dalvevik.Wte.Service.Delivery
{
    public class FAXmlHandler
    {
        private const string FAXMLLocation = @"Intuit.Dalvevik.Wte.Service.Delivery.FAXMLLocation";
        XmlTextReader reader;
        XmlDocument faXmlDoc;
        private string myFsid;
        private string myurl;
        public DateTime timestamp;
        public string myTempFolder;
          
        public FAXmlHandler(string baseUrl, string fsid)
        {
            myFsid = fsid;
            string faExtension = fsid + ".xml";
            establishTempFolderLocation();
            // Default value until getDate runs; getDate's TryParse overwrites it, with
            // DateTime.MinValue if the root timestamp cannot be parsed.
            timestamp = new DateTime(1994, 01, 01);
            myurl = baseUrl + faExtension;
            try
            {
                // Removing the previous copy means the load below can only read a file written by
                // this download; if none arrives, the load throws, the error is logged and
                // faXmlDoc stays unloaded.
                FileInfo info = new FileInfo(myTempFolder + faExtension);
                if (info.Exists)
                {
                    info.Delete();
                }
                
                WebClientWithTimeout myDL = new WebClientWithTimeout();
                myDL.Timeout = 80000;//timeout in milliseconds, equals 1 minute 20 sec.

                DownloadXMLFileEventArgs downloadFileEventArgs = new DownloadXMLFileEventArgs();

                downloadFileEventArgs.Client = myDL;
                downloadFileEventArgs.Address = baseUrl + faExtension;
                downloadFileEventArgs.FileLocation = myTempFolder + faExtension;

                // The file must already be on disk once Publish returns, because the XmlTextReader
                // below opens it immediately.
                DeliveryMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.Delivery.DownloadXMLFile", this, downloadFileEventArgs);

                // info.FullName is the same path passed as FileLocation, so this reads the file
                // just downloaded.
                reader = new XmlTextReader(info.FullName);
                // With the resolvers set to null, external entities and DTD references in the
                // downloaded XML are not fetched.
                reader.XmlResolver = null;
                faXmlDoc = new XmlDocument();
                faXmlDoc.XmlResolver = null;
                faXmlDoc.Load(reader);
            }
            catch (System.Exception ex)
            {
                Logger.Instance().Error(ex);
            }
            finally
            {
                // The reader can be closed in every case because faXmlDoc keeps its own copy of
                // the loaded tree.
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }         
        /// <summary>
        /// private method used to download the xml forms availability file
        /// using WebClientWithTimeout class with 1 minute and 20 second timeout
        /// this avoids a lengthy delay if the forms availability xml is n/a
        /// </summary>
        /// <param name="sender">sender will contain WebClientWithTimeout class</param>
        /// <param name="args">You will find inside the DownloadXMLFileEventArgs url and file path name</param>
        public static object DownloadXmlFile(object sender, EventArgs args)
        {
            // Any args other than DownloadXMLFileEventArgs makes myargs null and the next line
            // throw; true is returned even when no download ran because Client was not a
            // WebClientWithTimeout.
            DownloadXMLFileEventArgs myargs = args as DownloadXMLFileEventArgs;
            WebClientWithTimeout myDL = myargs.Client as WebClientWithTimeout;

            if (myDL != null)
                myDL.DownloadFile(myargs.Address, myargs.FileLocation);
            
            return true;
        }
        internal string establishTempFolderLocation()
        {
            IBaseConfiguration baseConfig = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            
            // An empty string is returned when the key is missing, so after the separator is
            // appended the trimmed check below finds it empty and logs, but processing still
            // continues.
            myTempFolder = baseConfig.GetString(FAXMLLocation, "");
            myTempFolder = FolderMapperStrategy.ReplaceMacroFolder(myTempFolder);
            myTempFolder = myTempFolder + System.IO.Path.DirectorySeparatorChar;
            
            if (String.IsNullOrEmpty(myTempFolder.TrimEnd(System.IO.Path.DirectorySeparatorChar)))
            {
                Logger.Instance().Error("Intuit.Dalvevik.Wte.Service.Delivery.FAXmlHandler.getTempFolderLocation() - Missing Intuit.Dalvevik.Wte.Service.Delivery.FAXMLLocation in WntaConfiguration; Can not check FA/State availability");
            }

            // Creation errors are logged rather than thrown, so the constructor carries on even if
            // the folder cannot be made.
            tempFolderCreate();

            return myTempFolder;
        }
        internal void tempFolderCreate()
        {
            System.IO.DirectoryInfo myTempFolderInfo = new DirectoryInfo(myTempFolder);
            try
            {
                if (!myTempFolderInfo.Exists)
                {
                    myTempFolderInfo.Create();
                }
            }
            catch (Exception err)
            {
                Logger.Instance().Error(err.ToString());
            }
        }
        public string getDate(string whichDate)
        {
            // this function returns the timestamp for the specified version, temp or live from our reference xml file
            try
            {
                // For fsid "abc" this selects the Windows TurboTax formset whose formsetid is
                // 'abc'; a missing node, attribute, or unloaded document throws here and the
                // method returns null.
                string node = "//formsavail/platform[@type='windows']/product[@type='turbotax']/formset[@formsetid='" + myFsid + "']";
                XmlNode timestampRelease = faXmlDoc.SelectSingleNode(node);
                string releaseDate = timestampRelease.Attributes.GetNamedItem(whichDate).Value;

                // the the "timestamp" node value and store it in the FAXmlHandler class level datetime property "timestamp"
                node = "//formsavail";
                timestampRelease = faXmlDoc.SelectSingleNode(node);
                string timestampValue = timestampRelease.Attributes.GetNamedItem("timestamp").Value;
                // The parse result is ignored, so releaseDate is still returned when the root
                // timestamp is malformed.
                DateTime.TryParse(timestampValue, out timestamp);
                return releaseDate;
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e.ToString());
                return null;
            }

        }
        
    }
}
