/*
 * Fetches notification messages from a configured web endpoint, stores them in a local JSON
 * settings file, and records dismissed messages in a second JSON file. GetNotifications posts a
 * request body built from entitlement, installed states, OS and experiment data. It then merges
 * the server list into the local file, comparing entries by ruleId and version so read flags
 * survive; when the server returns nothing, the local file is used as it is. Every read goes
 * through GetLocalNotifications, which removes entries whose ruleId is in the dismissed file. The
 * new-message count is held in NotificationCount and is recomputed only when a server response is
 * saved, so it should be read after GetNotifications. Both files live under a configured base
 * folder, or under the current directory when that folder can't be resolved.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Activation;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Experimentation;
using Intuit.Dalvevik.Wte.Service.ProductConfiguration;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Wte.Service.Notification
{
    /// <summary>
    /// Held as a single lazily created instance; the only state kept in memory is the count string,
    /// and message data is re-read from disk on each call.
    /// </summary>
    public class NotificationEngine
    {
        /// <summary>
        /// Notification engine backing variable.
        /// </summary>
        private static NotificationEngine myInstance;

        private const string PMCS_AUTH_KEY = "PMCS.AuthKey";
        private const string INTUIT_API_KEY_TAG = "Intuit_APIKey";
        /// <summary>
        /// These three are configuration keys that are looked up to get the notification file name,
        /// the dismissed file name and the base folder, not paths themselves.
        /// </summary>
        private const string NotificationDataFileName = "Intuit.Dalvevik.Wte.Service.Notification.NotificationData";
        private const string DismissedNotificationDataFileName = "Intuit.Dalvevik.Wte.Service.Notification.DismissedNotificationData";
        private const string BaseNotificationDataPath = "Intuit.Dalvevik.Wte.Service.Notification.BaseNotificationPath";
        private const string clientRequestVersion = "1.0";
        private const string clientId = "YOUR_CLIENT_ID";
        /// <summary>
        /// Subfolders appended directly onto the configured base path, one or the other chosen by
        /// the small-business flag in GetBaseExperimentPath.
        /// </summary>
        private const string ttBiz = "TTBiz\\Notifications";
        private const string ttPer = "TTWin\\Notifications";

        /// <summary>
        /// Written only by MarkAllUnread and MergeLocalAndServer, so it stays empty until a server
        /// response has been saved during this process.
        /// </summary>
        private string notificationCount = string.Empty;
        /// <summary>
        /// Singleton Instance.
        /// </summary>      
        public static NotificationEngine Instance
        {
            get
            {
                // Created on first access and reused afterwards.
                if (myInstance == null)
                {
                    myInstance = new NotificationEngine();
                }
                return myInstance;
            }
        }

        /// <summary>
        /// NotificationCount
        /// </summary>
        public string NotificationCount
        {
            get
            {
                return notificationCount;
            }
            set
            {
                notificationCount = value;
            }
        }
        /// <summary>
        /// Request server
        /// </summary>
        /// <returns></returns>
        public List<Message> GetNotifications()
        {
            Logger.Instance().Info("Intuit.Dalvevik.Wte.Service.Notification.NotificationEngine.GetNotifications().Start");
            List<Message> notifications = Enumerable.ToList(Enumerable.Empty<Message>());
            // Despite its name this holds the server's response body, a JSON array of messages; it
            // stays empty if the call throws.
            String startDate = string.Empty;
            
            try
            {
                // Never null: a missing endpoint config yields a bare Endpoint, so the post is
                // still attempted and any resulting exception lands in the catch below.
                Endpoint targetEndPoint = GetNotificationServiceEndPoint();
                if (targetEndPoint != null)
                {
                    // TryResolve may give null; a null resolver or a failed post throws into the
                    // catch, leaving the response empty and sending control to the local-file
                    // branch.
                    IWebResponse webResponse = Ioc.TryResolve<IWebResponse>();
                    string postBodyJsonString = GetJsonRequestBody();
                    startDate = webResponse.GetPostResponse(targetEndPoint, postBodyJsonString, Encoding.ASCII);
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Info(e);
            }
            // An empty response means no fresh data, so the count keeps its previous value and
            // only the local file is read.
            if (!string.IsNullOrEmpty(startDate))
            {
                // Must run before the read below and before Refresh reads the count, because
                // saving is what updates NotificationCount.
                SaveConfiguration(startDate);
                // Read back from the merged file, so local read flags are kept and dismissed
                // entries are removed.
                notifications = GetLocalNotifications(true);
            }
            else
            {
                //get data from the local setting.
               notifications = GetLocalNotifications(true);
            }
           
            Logger.Instance().Info("Intuit.Dalvevik.Wte.Service.Notification.NotificationEngine.GetNotifications().Stop");
            return notifications;
        }

        /// <summary>
        /// Reads the whole notification file, deserializes it into messages and, when filter is
        /// true, removes those listed in the dismissed file. Any read or parse failure is logged,
        /// and the list built so far is returned; it starts out empty.
        /// </summary>
        public List<Message> GetLocalNotifications(bool filter)
        {
            Logger.Instance().Info("Intuit.Dalvevik.Wte.Service.Notification.NotificationEngine.GetLocalNotifications().Start");
            List<Message> notifications = Enumerable.ToList(Enumerable.Empty<Message>());
            String experimentdata = string.Empty;
            try
            {
                experimentdata = LoadConfiguration();
                notifications = ConvertJSONResponseIntoObject(experimentdata);

                if (filter)
                {
                    notifications = FilterNotification(notifications);
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Info(e);
            }
            Logger.Instance().Info("Intuit.Dalvevik.Wte.Service.Notification.NotificationEngine.GetLocalNotifications().Stop");
            return notifications;
        }

        /// <summary>
        /// A null message is ignored; otherwise it is appended to the dismissed file. The
        /// notification file is not changed here; dismissed entries drop out when read through
        /// GetLocalNotifications(true).
        /// </summary>
        public void DismissNotification(Message notification)
        {
            Logger.Instance().Info("Intuit.Dalvevik.Wte.Service.Notification.NotificationEngine.DismissNotification().Start");
            try
            {
                if (notification != null)
                {
                    StoreDismissedNotification(notification);
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Info(e);
            }
            Logger.Instance().Info("Intuit.Dalvevik.Wte.Service.Notification.NotificationEngine.DismissNotification().Start");
        }

        /// <summary>
        /// Marks the message as seen in the notification file; a null message is ignored, and any
        /// failure, including a ruleId missing from the filtered list, is logged.
        /// </summary>
        public void ReadNotification(Message notification)
        {
            Logger.Instance().Info("Intuit.Dalvevik.Wte.Service.Notification.NotificationEngine.ReadNotification().Start");
            try
            {
                if (notification != null)
                {
                    StoreReadNotification(notification);
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Info(e);
            }
            Logger.Instance().Info("Intuit.Dalvevik.Wte.Service.Notification.NotificationEngine.ReadNotification().Stop");
        }

        /// <summary>
        /// Returns the cached value without recomputing it; it changes only when a server response
        /// is saved.
        /// </summary>
        public string NewNotificationCount()
        {
            return NotificationCount;
        }



        #region Private methods

        /// <summary>
        /// Loads the filtered list, sets IsNotificationSeen on the entry with the same ruleId and
        /// writes the whole list back, so dismissed entries are no longer in the written file. If
        /// nothing matches, FindIndex gives -1 and the indexer throws, which the caller's catch
        /// logs.
        /// </summary>
        private void StoreReadNotification(Message notification)
        {
            List<Message> messages = GetLocalNotifications(true);
            int index = messages.FindIndex(c => c.ruleId == notification.ruleId);
            messages[index].IsNotificationSeen = true;
            File.WriteAllText(GetExperimentSettingsFilePath(), JsonConvert.SerializeObject(messages));
        }

        /// <summary>
        /// Same read-modify-write as StoreReadNotification, but it raises localFeatureDisplayCount
        /// by one, e.g. 2 becomes 3. It has no catch of its own, so a missing ruleId or a file
        /// error propagates to the caller.
        /// </summary>
        public void StoreNewCount(Message notification)
        {
            List<Message> messages = GetLocalNotifications(true);
            int index = messages.FindIndex(c => c.ruleId == notification.ruleId);
            messages[index].localFeatureDisplayCount = messages[index].localFeatureDisplayCount + 1;
            File.WriteAllText(GetExperimentSettingsFilePath(), JsonConvert.SerializeObject(messages));
        }
        
        /// <summary>
        /// Removes from the given list, in place, each message whose ruleId matches a dismissed
        /// entry regardless of version, and returns the same list object. A missing or empty
        /// dismissed file leaves the list unchanged.
        /// </summary>
        private List<Message> FilterNotification(List<Message> notifications)
        {
            List<Message> dismissedMessages = new List<Message>();
            string filePath = GetDismissedNotificationFilePath();
            string dismissedMessage = string.Empty;

            if (File.Exists(filePath))
            {
                dismissedMessage = File.ReadAllText(filePath);
            }

            if (!string.IsNullOrEmpty(dismissedMessage))
            {
                dismissedMessages = ConvertJSONDismissedIntoObject(dismissedMessage);
                foreach (Message msg in dismissedMessages)
                {
                    // SingleOrDefault throws if two messages share this ruleId, which stops
                    // filtering part way; GetLocalNotifications catches it.
                    Message message = Enumerable.SingleOrDefault(notifications, x => x.ruleId == msg.ruleId);
                    if (message != null)
                    {
                        notifications.Remove(message);
                    }
                }
            }
            return notifications;
        }

        /// <summary>
        /// Builds the endpoint from the URL config and attaches a JSON content type plus custom
        /// headers for the API key, a transaction id, the request version and the client id.
        /// </summary>
        private Endpoint GetNotificationServiceEndPoint()
        {
            Endpoint targetEndPoint = null;
            targetEndPoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, "Endpoint.Notification");
            // A missing entry is logged and answered with a bare Endpoint that carries none of the
            // headers below.
            if (targetEndPoint == null)
            {
                Logger.Instance().Error("Endpoint.Notification - Missing endpoint in UrlConfig: Endpoint.Notification");
                targetEndPoint = new Endpoint();
                return targetEndPoint;
            }

            Logger.Instance().Info("Notification Engine - Get configuration properties");
            // Defaults to empty, so when the setting is absent the Authorization header is still
            // added with an empty key.
            String apiKey = ConfigManager.GetString(ConfigConst.WntaConfiguration, PMCS_AUTH_KEY, string.Empty);
            if (apiKey == null)
            {
                Logger.Instance().Error("Notification Engine - Could not find configuration in WntaConfig ");
            }

            BasicHttpBindingTypeHeaders headers = new BasicHttpBindingTypeHeaders();
            headers.ContentType = "application/json";
            targetEndPoint.BasicHttpBinding.Headers = headers;

            targetEndPoint.BasicHttpBinding.CustomHeadersList.Add("Authorization:"+INTUIT_API_KEY_TAG+" intuit_apikey=" + apiKey);
            // A new GUID on each call, so every request carries its own transaction id.
            targetEndPoint.BasicHttpBinding.CustomHeadersList.Add("intuit_tid:" + Guid.NewGuid().ToString());
            targetEndPoint.BasicHttpBinding.CustomHeadersList.Add("client-request-version:" + clientRequestVersion);
            targetEndPoint.BasicHttpBinding.CustomHeadersList.Add("client-id:" + clientId);

            return targetEndPoint;
        }

        /// <summary>
        /// Expects a JSON array of messages; text that does not parse throws to the caller.
        /// </summary>
        private List<Message> ConvertJSONResponseIntoObject(string serverResponse)
        {
            return JsonConvert.DeserializeObject<List<Message>>(serverResponse);
        }

        /// <summary>
        /// Builds the JSON body posted to the notification endpoint: machine id and edition,
        /// architecture and OS code, assembly version, sales channel, postal codes of installed
        /// states, two partner flags and experiment names. Each service is resolved optionally, and
        /// one that is missing leaves its fields at their defaults. Any exception outside the inner
        /// try blocks is logged and returns an empty string, which is then posted as the body.
        /// </summary>
        internal string GetJsonRequestBody()
        {
            string Body = string.Empty;

            try
            {
                IEntitlementService entitlementService = Ioc.TryResolve<IEntitlementService>();
                ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
                ITaxReturnStates allInstalledStates = null;
                IEnumerable<IState> installedStates = Enumerable.Empty<IState>();
                ProductConfigurationProperties configurationProperty = null;

                IProductConfigurationService productConfigurationService = Ioc.TryResolve<IProductConfigurationService>();
                if (productConfigurationService != null)
                {
                    configurationProperty = productConfigurationService.GetProductConfigProperties();
                }

                if (taxDataModelService != null)
                {
                    allInstalledStates = taxDataModelService.States;
                }
                if (allInstalledStates != null)
                {
                   // Only installed states are sent; e.g. two installed states give two postal
                   // codes in the state list.
                   installedStates = allInstalledStates.AllStates.Where(state => state.IsInstalled);
                }
                
                List<string> installedState = new List<string>();
                foreach (var state in installedStates)
                {
                    installedState.Add(state.PostalCode);
                }
                RootObject rootObj = new RootObject();
                if(entitlementService != null)
                {
                    rootObj.userId = entitlementService.MachineId;
                    rootObj.sku = entitlementService.EntitledEdition.ToString();
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    rootObj.architecture = "x64";
                }
                else
                {
                    rootObj.architecture = "x86";
                }
                // GetCallingAssembly names the assembly of the method that called this one, so
                // release reports that caller's version.
                Version version = Assembly.GetCallingAssembly().GetName().Version;
                rootObj.release = version.ToString();
                // A null configurationProperty turns this into a caught exception and an empty
                // channel.
                try
                {
                    rootObj.channel = configurationProperty.salesChannel;
                }
                catch
                {
                    rootObj.channel = string.Empty;
                }
                // The same fixed tax year is sent with every request.
                rootObj.taxYear = "2023";
                // The checks run in this order and the first true one sets the code string; an OS
                // that matches none is sent as NotDefined.
                if (OSInfo.IsXP)
                {
                    rootObj.os = "6";
                }
                else if (OSInfo.IsVista)
                {
                    rootObj.os = "5";
                }
                else if (OSInfo.IsWin7)
                {
                    rootObj.os = "7";
                }
                else if (OSInfo.IsWin8)
                {
                    rootObj.os = "8";
                }
                else if (OSInfo.IsWin8dot1)
                {
                    rootObj.os = "8.1";
                }
                else if (OSInfo.IsWin10)
                {
                    rootObj.os = "10";
                }
                else
                {
                    rootObj.os = "NotDefined";
                }
                List<string> installedExp = new List<string>();
                rootObj.platform = "windows";
                rootObj.state = installedState;
                rootObj.product = "TurboTaxUSAWindows";
                // Unlike channel above, these two lines have no guard of their own, so a null
                // configurationProperty or partner throws to the outer catch and the whole body
                // becomes empty.
                rootObj.ttaCustomer = configurationProperty.isTTA;
                rootObj.amazonQuickenCustomer = configurationProperty.partner.Equals("Amazon");
                IExperimentService experimentService = Ioc.TryResolve<IExperimentService>();
                 // Experiment lookup has its own catch, so a failing experiment service keeps the
                 // rest of the body, with whatever names were collected before the failure.
                 try
                 {
                     if (experimentService != null)
                     {
                         ExperimentSettings experimentSettings = experimentService.GetExperimentSettings();
                         foreach (ExperimentParams experiment in experimentSettings.ExperimentList)
                         {
                             installedExp.Add(experiment.Name);
                         }
                    }
                 }
                 catch(Exception e)
                 {
                     Logger.Instance().Error(e);
                 }
                rootObj.experimentInfo = installedExp;
                Body = JsonConvert.SerializeObject(rootObj);
            }
            catch(Exception e)
            {
                Logger.Instance().Info(e);
            }
            return Body;
        }

        /// <summary>
        /// Merges with the existing file before overwriting it, so read flags survive. A merge that
        /// fails returns an empty string, and the file is then left as it was.
        /// </summary>
        internal void SaveConfiguration(string notifications)
        {
            string notificationSettingsPath = GetExperimentSettingsFilePath();
            try
            {
                // EvaluateNotifications also updates NotificationCount and may rewrite the
                // dismissed file, so this call has side effects even when nothing is written here.
                notifications = EvaluateNotifications(notificationSettingsPath, notifications);
                if (!string.IsNullOrEmpty(notifications))
                {
                    File.WriteAllText(notificationSettingsPath, notifications);
                }

            }catch(Exception e)
            {
                Logger.Instance().Info(e);
            }
        }

        /// <summary>
        /// Treats the input as JSON only if, after trimming, it is wrapped in braces or brackets
        /// and JToken.Parse accepts it. An empty string fails the first check and returns false
        /// without parsing.
        /// </summary>
        private static bool IsValidJson(string strInput)
        {
            strInput = strInput.Trim();
            bool isValid;
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
                    (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
            {
                try
                {
                    JToken.Parse(strInput);
                    isValid =  true;
                }
                catch (JsonReaderException jex)
                {
                    //Exception in parsing json
                    Console.WriteLine(jex.Message);
                    isValid = false;
                }
                catch (Exception ex) //some other exception
                {
                    Console.WriteLine(ex.ToString());
                    isValid = false;
                }
            }
            else
            {
                // not a json
                return false;
            }
            return isValid;
        }

        /// <summary>
        /// With no usable local file (missing, empty or not valid JSON) every server message is
        /// taken as new through MarkAllUnread; otherwise the server list is merged with the local
        /// file. Both paths return an empty string on failure.
        /// </summary>
        internal string EvaluateNotifications(string expPath, string notifications)
        {
            string result = string.Empty;
            string localSettings = string.Empty;
            if (File.Exists(expPath))
            {
                localSettings = File.ReadAllText(expPath);
            }
            if (!IsValidJson(localSettings))
            {   
                localSettings = string.Empty;
            }

            if (string.IsNullOrEmpty(localSettings))
            {
                result = MarkAllUnread(notifications);
            }
            else
            {
                result = MergeLocalAndServer(localSettings, notifications);
            }
            return result;
        }

        /// <summary>
        /// Builds the new file content with one entry per server message; local entries the server
        /// no longer sends are dropped. A message not found locally is new and unseen; one found
        /// with another version is updated and unseen; one with the same version keeps the local
        /// copy and its read flag. Example: server A v2 and B v1, local A v1 and C v1, dismissed A
        /// v1: A is replaced and unseen, B is added unseen, C is dropped, and A's dismissal is
        /// cleared so it shows again.
        /// </summary>
        internal string MergeLocalAndServer(string localSettings, string notifications)
        {
            string result = string.Empty;
            List<Message> notifs = new List<Message>();
            int notificationCount = 0;
            try
            {
                List<Message> localConf = ConvertJSONResponseIntoObject(localSettings);
                List<Message> dismissed = getDismissedNotifications();
                List<Message> serverConf = ConvertJSONResponseIntoObject(notifications);
                List<string> modifiedExistingNotificationsId = new List<string>();
                foreach (Message msg in serverConf)
                {
                    // SingleOrDefault throws if the local file holds two entries with this ruleId;
                    // the catch then drops the whole merge, and NotificationCount keeps its old
                    // value.
                    Message LocalMsg = Enumerable.SingleOrDefault(localConf, x => x.ruleId == msg.ruleId);
                    if (LocalMsg == null)
                    {
                        // recievedDate records when this client first got the message or version,
                        // as a local short-date string.
                        msg.recievedDate = DateTime.Now.ToShortDateString();
                        msg.IsNotificationSeen = false;
                        // A new message that was already dismissed at this exact version keeps its
                        // dismissal; otherwise it is marked as changed, so any older dismissal for
                        // its ruleId is cleared below.
                        if (Enumerable.FirstOrDefault(dismissed, x => x.ruleId == msg.ruleId && x.version == msg.version) == null)
                        {
                            modifiedExistingNotificationsId.Add(msg.ruleId);
                        }
                        notifs.Add(msg);
                    }
                    else if (LocalMsg.version != msg.version)
                    {
                        msg.recievedDate = DateTime.Now.ToShortDateString();
                        msg.IsNotificationSeen = false;
                        notifs.Add(msg);
                        modifiedExistingNotificationsId.Add(msg.ruleId);
                    }
                    else
                    {
                        notifs.Add(LocalMsg);
                    }
                }
                // Clears dismissals for new or re-versioned messages, so those messages reappear
                // after this merge.
                dismissed.RemoveAll(notif => modifiedExistingNotificationsId.Contains(notif.ruleId));
                foreach (Message msg in notifs)
                {
                    Message dismissedMessage = Enumerable.FirstOrDefault(dismissed, x => x.ruleId == msg.ruleId);
                    // A message is counted only if it is unseen, its feature contains All, and it
                    // is not still in the dismissed list.
                    if (!msg.IsNotificationSeen && msg.feature.Contains("All"))
                    {
                        if (!Enumerable.Any(dismissed) || dismissedMessage == null)
                        {
                            notificationCount++;
                        }
                    }
                }
                // Stored as text; e.g. with no matching messages it becomes "0", not empty.
                NotificationCount = notificationCount.ToString();
                result = JsonConvert.SerializeObject(notifs);
                string filePath = GetDismissedNotificationFilePath();

                // The dismissed file is rewritten only if it already exists; an exception while
                // writing it is logged and the merged result is still returned.
                if (File.Exists(filePath))
                {
                    //Deleting the existing file.
                    try
                    {
                        File.Delete(filePath);
                        string notif = JsonConvert.SerializeObject(dismissed);
                        File.WriteAllText(filePath, notif);
                    }
                    catch(Exception e)
                    {
                        Logger.Instance().Info(e);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Info(e);
            }
            return result;
        }

        /// <summary>
        /// Used when no valid local file exists: each server message is stamped with today's short
        /// date, marked unseen, and counted when its feature contains All. Example: three messages,
        /// two with All, give a count of 2. A parse failure returns an empty string and leaves the
        /// count unchanged.
        /// </summary>
        private string MarkAllUnread(string notifications)
        {
            string result = string.Empty;
            List<Message> notifs = new List<Message>();
            int notificationCount = 0;
            try
            {
                List<Message> successObject = ConvertJSONResponseIntoObject(notifications);

                foreach (Message msg in successObject)
                {
                    msg.IsNotificationSeen = false;
                    msg.recievedDate = DateTime.Now.ToShortDateString();
                    notifs.Add(msg);
                    if (msg.feature.Contains("All"))
                    {
                        notificationCount++;
                    }
                }
                NotificationCount = notificationCount.ToString();
                result = JsonConvert.SerializeObject(notifs);
            }
            catch(Exception e)
            {
                Logger.Instance().Info(e);
            }
           
            return result;
        }
       
        /// <summary>
        /// Adds a notification to the dismissed notifications settings file.
        /// </summary>
        /// <param name="dismissedNotification"> A notification object need to save.</param>
        internal void StoreDismissedNotification(Message dismissedNotification)
        {
            List<Message> dismissedNotifications = new List<Message>();
            string filePath = GetDismissedNotificationFilePath();
            try
            {
                if (File.Exists(filePath))
                {
                    string dismissedMessage = File.ReadAllText(filePath);
                    dismissedNotifications = ConvertJSONDismissedIntoObject(dismissedMessage);
                }
                // The whole message, including its version, is stored, because the merge compares
                // ruleId and version. Dismissing the same message twice stores it twice; both
                // FilterNotification and the merge match by ruleId, so a second copy changes
                // nothing.
                dismissedNotifications.Add(dismissedNotification);
                string result = JsonConvert.SerializeObject(dismissedNotifications);
                File.WriteAllText(filePath, result);
            }
            catch(Exception e)
            {
                Logger.Instance().Info(e);
            }
        }

        /// <summary>
        /// Returns an empty list when the file is missing or cannot be read; the merge uses it to
        /// compare ruleId and version.
        /// </summary>
        private List<Message> getDismissedNotifications()
        {
            string filePath = GetDismissedNotificationFilePath();
            List<Message> dismissedNotifications = new List<Message>();

            try
            {
                if (File.Exists(filePath))
                {
                    string dismissedMessage = File.ReadAllText(filePath);
                    dismissedNotifications = ConvertJSONDismissedIntoObject(dismissedMessage);
                }
            }catch(Exception e)
            {
                Logger.Instance().Info(e);
            }

            return dismissedNotifications;
        }

        private List<Message> ConvertJSONDismissedIntoObject(string notifications)
        {
            return JsonConvert.DeserializeObject<List<Message>>(notifications);
        }

        /// <summary>
        /// Reads its own file name key, so the dismissed file stays apart from the notification
        /// file of GetExperimentSettingsFilePath.
        /// </summary>
        private string GetDismissedNotificationFilePath()
        {
            string experimentSettingsFileName = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences).GetString(DismissedNotificationDataFileName, "DismissedNotification.settings");
            // With no base folder the file goes in the current working directory, the same
            // fallback the notification file uses.
            if (string.IsNullOrEmpty(GetBaseExperimentPath()))
            {
                return Directory.GetCurrentDirectory() + "\\" + experimentSettingsFileName;
            }
            return GetBaseExperimentPath() + "\\" + experimentSettingsFileName;
        }

        /// <summary>
        /// This method is use to load experiment configuration string
        /// </summary>
        /// <returns> return configuraion string</returns>
        internal string LoadConfiguration()
        {
            // A missing file or read error returns an empty string; the log text names the default
            // file name even if config sets another.
            string SettingsContentString = string.Empty;
            string experimentSettingsFilePath = GetExperimentSettingsFilePath();
            try
            {
                if (File.Exists(experimentSettingsFilePath))
                {
                    SettingsContentString = File.ReadAllText(experimentSettingsFilePath);
                }
                else
                {
                    Logger.Instance().Info("File not found: Notification.settings");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Info(ex);
            }
            return SettingsContentString;
        }

        /// <summary>
        /// Combines the configured file name, Notification.settings by default, with the base
        /// folder, or with the current directory when the base folder is empty.
        /// </summary>
        private string GetExperimentSettingsFilePath()
        {
            string experimentSettingsFileName = "test";
            string experimentDataFilePath = string.Empty;
            experimentSettingsFileName = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences).GetString(NotificationDataFileName, "Notification.settings");
            experimentDataFilePath = GetBaseExperimentPath();

            if (string.IsNullOrEmpty(experimentDataFilePath))
            {
                experimentDataFilePath = Directory.GetCurrentDirectory();
            }
            return experimentDataFilePath + "\\" + experimentSettingsFileName;
        }

        /// <summary>
        /// Reads the base folder from configuration, appends the subfolder for the product kind and
        /// creates it if missing. A missing setting throws inside the try, so the method logs it
        /// and returns an empty string, which callers treat as the current directory.
        /// </summary>
        private string GetBaseExperimentPath()
        {
            String baseExpLocation = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(baseExpLocation))
                {
                    string baseExperimentDataPath = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString(BaseNotificationDataPath, string.Empty);
                    if (string.IsNullOrEmpty(baseExperimentDataPath))
                    {
                        throw new Exception("base experiment path missing from wnta.config");
                    }
                    // The subfolder is appended with no separator, so the configured base path
                    // must end with a backslash for the result to be a child folder.
                    if (EasyStep.EasyStepActions.IsSmallBusiness)
                    {
                        baseExperimentDataPath += ttBiz; //HardcodedIgnore
                    }
                    else
                    {
                        baseExperimentDataPath += ttPer; //HardcodedIgnore
                    }
                    if (!Directory.Exists(baseExperimentDataPath))
                    {
                        // CreateDirectory also creates any missing parent folders, so later file
                        // writes find the folder in place.
                        Directory.CreateDirectory(baseExperimentDataPath);
                    }
                    baseExpLocation = baseExperimentDataPath;
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Info(e);
            }
            return baseExpLocation;
        }

        #endregion Private methods
    }
}
