/*
 * Reads an encrypted group number from configuration, decrypts it, and, when it parses as an
 * integer, initializes the Glance visitor with it and listens to its events. GlanceVisitorHelper
 * turns each visitor event into one of its own .NET events. Work that touches WPF or the masker is
 * queued on the application dispatcher, while some events are raised directly on the thread that
 * delivered them. Session start and agent connection drive GlanceFieldMasker, which holds the UI
 * elements hidden from the shared screen and pushes that list to Glance.Visitor.SetMaskedElements.
 * When a session ends, the helper singleton is cleared, so the next access to Instance builds and
 * initializes a fresh helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using System.Text;
using System.IO;
using System.Windows.Controls;
using System.Xml;
using Intuit.Dalvevik.Map;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Interop;
using System.Text.RegularExpressions;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Persistence;



namespace Intuit.Dalvevik.Wte.Service.GlanceScreenShare.GlanceScreenShare
{
    /// <summary>
    /// All the CEF related logic is mentioned here
    /// </summary>
    public class GlanceVisitorHelper
    {
        /// <summary>
        /// Built by the constructor from the IV and key arrays and used once, to decrypt the
        /// configured group id.
        /// </summary>
        IEncryptionProvider eProvider;

        /// <summary>
        /// Filled by Int32.TryParse in the constructor and left at 0 when the decrypted text is not
        /// an integer.
        /// </summary>
        internal int GroupID;
        private static object syncRoot = new object();
        /// <summary>
        /// GlanceScreenShare
        /// </summary>
        private static volatile GlanceVisitorHelper instance;

        private const string GlanceWindow = "Window";

        /// <summary>
        /// The first access runs the constructor, which immediately initializes Glance.Visitor. The
        /// null check inside the lock stops two racing callers from both constructing. SessionEnded
        /// sets instance back to null, so a later access creates a new helper.
        /// </summary>
        public static GlanceVisitorHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    //Singleton Creation
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new GlanceVisitorHelper();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so both arrays are ready when the
        /// constructor creates eProvider.
        /// </summary>
        byte[] encryption_IV = Encoding.UTF8.GetBytes("REPLACE_WITH_IV_");
        byte[] encryption_Key = Encoding.UTF8.GetBytes("REPLACE_WITH_KEY");

        /// <summary>
        /// Holds the decrypted text so it can be logged when it fails to parse.
        /// </summary>
        private string GroupIDString = string.Empty;

        /// <summary>
        /// Occurs on visitor authentication success.
        /// </summary>
        public event EventHandler<string> AuthenticationSuccess = (a, b) => { };

        /// <summary>
        /// Occurs when the session key is already in use.
        /// </summary>
        public event EventHandler<string> SessionKeyAlreadyInUse = (a, b) => { };

        /// <summary>
        /// Occurs on visitor authentication failure.
        /// </summary>
        public event EventHandler<string> AuthenticationFailed = (a, b) => { };

        /// <summary>
        /// Occurs on visitor status update.
        /// </summary>
        public event EventHandler<string> GlanceStatusUpdate = (a, b) => { };

        /// <summary>
        /// Occurs on session created.
        /// </summary>
        public event EventHandler<string> SessionCreated = (a, b) => { };

        /// <summary>
        /// Occurs on session connection dropped due to internet issue.
        /// </summary>
        public event EventHandler<string> InternetConnectionDroppedInSession = (a, b) => { };

        /// <summary>
        /// Occurs on session failure.
        /// </summary>
        public event EventHandler<string> SessionFailure = (a, b) => { };

        /// <summary>
        /// Occurs on glance session ended.
        /// </summary>
        public event EventHandler<string> GlanceSessionEnded = (a, b) => { };

        /// <summary>
        /// The steps are: read the Base64 config value, decrypt it, decode it as UTF-8, and parse
        /// it as an integer. The handler is attached before Init, so events raised during or after
        /// initialization reach OnVisitorEvent.
        /// </summary>
        private GlanceVisitorHelper()
        {
            eProvider = new AESEncryptionProvider(encryption_IV, encryption_Key);
            // FromBase64String throws on malformed text, and nothing here catches it, so the
            // exception leaves the constructor and the Instance getter.
            byte[] cipherByte = Convert.FromBase64String(Intuit.Dalvevik.Map.ConfigManager.GetString(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.WntaConfiguration, GlanceScreenShareConst.GlanceScreenShareGroupID, string.Empty));
            byte[] decodedByte = eProvider.Decrypt(cipherByte);
            GroupIDString = Encoding.UTF8.GetString(decodedByte);
            // If parsing fails, there is no subscription and no Init. The helper still exists, and
            // only the error log records the cause.
            if (Int32.TryParse(GroupIDString, out GroupID))
            {
                Glance.Visitor.OnEvent += OnVisitorEvent;
                Glance.Visitor.Init(GroupID, string.Empty, string.Empty, string.Empty, string.Empty);
            }
            else
            {
                Logger.Instance().Error(string.Format("Unable to get GroupID from :  {0}", GroupIDString));
            }
        }

        /// <summary>
        /// Maps each visitor event code to a helper event or to masker work. Every path returns
        /// true, and diagnostic error and warning events are also logged, whichever case handled
        /// them.
        /// </summary>
        private bool OnVisitorEvent(Glance.Event ge)
        {
            switch (ge.code)
            {
                case Glance.EventCode.AsyncErrorConflictingSessionState:
                    {
                        // The work is queued without waiting. Only conflicts whose property values
                        // include "keyconflict" raise SessionKeyAlreadyInUse; any other conflict
                        // raises nothing.
                        System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            if (ge.properties.ContainsValue("keyconflict"))
                            {                                
                                SessionKeyAlreadyInUse(this, ge.message);
                            }
                        });
                        break;
                    }
                // Resumed screen sharing and asynchronous authentication success both raise
                // AuthenticationSuccess, synchronously on the delivering thread.
                case Glance.EventCode.ScreenSharingResumeSucceeded:
                case Glance.EventCode.AsyncAuthenticationSucceeded:
                    {
                        AuthenticationSuccess(this, ge.message);
                        break;
                    }
                case Glance.EventCode.SessionStarted:
                    {
                        // The key is read before queuing, so the closure captures the string
                        // rather than the event's property map.
                        string strSessionKey = ge.properties["sessionkey"];
                        System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            // The current mask list is applied before SessionCreated subscribers
                            // run.
                            GlanceFieldMasker.Instance.StartMasking();
                            SessionCreated(this, strSessionKey);
                        });
                        break;
                    }
                case Glance.EventCode.RemoteAgentConnected:
                    {
                        System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            // AgentConnected sets the connected flag and raises
                            // ScreenSharingConnected with whether any element is masked.
                            GlanceFieldMasker.Instance.AgentConnected();
                        });
                        break;
                    }
                case Glance.EventCode.InternetConnectionDropped:
                    {
                        System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            InternetConnectionDroppedInSession(this, ge.message);
                        });
                        break;
                    }
                case Glance.EventCode.SessionEnded:
                    {
                        // Invoke is synchronous, unlike the other cases, so the event callback
                        // waits until cleanup and GlanceSessionEnded have finished.
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // Clears the singleton so the next session builds a new helper. This
                            // instance stops listening to Glance.Visitor.OnEvent.
                            instance = null;
                            Glance.Visitor.OnEvent -= OnVisitorEvent;
                            // After this reset, the masker stops pushing list changes until the
                            // next RemoteAgentConnected.
                            GlanceFieldMasker.IsAgentConnected = false;
                            // EndGlanceSession only queues EndSession on the dispatcher; because
                            // this code is already running there, the call runs after this
                            // callback returns.
                            EndGlanceSession();

                            GlanceSessionEnded(this, ge.message);
                        }));
                        break;
                    }
                // Raises no event; the only other effect is the diagnostic logging below.
                case Glance.EventCode.AsyncErrorAuthenticationFailed:
                    {

                        break;
                    }
                // Any code not handled above raises SessionFailure with the event message.
                default:
                    {
                        SessionFailure(this, ge.message);
                        break;
                    }
            }
            if (ge.type == Glance.EventType.DiagnosticError || ge.type == Glance.EventType.DiagnosticError
                || ge.type == Glance.EventType.DiagnosticWarn)
            {
                Logger.Instance().Warn(string.Format("Glance.Visitor Event: {0}, {1}", ge.code, ge.message));
            }

            return true;
        }

        /// <summary>
        /// Shares the current process's main window under the display name "Window" and asks for a
        /// random session key; the key arrives later through SessionStarted.
        /// </summary>
        public void StartGlanceSession()
        {
            Glance.StartParams sp = new Glance.StartParams();
            Process currentProc = System.Diagnostics.Process.GetCurrentProcess();
            sp.displayParams.application.window = currentProc.MainWindowHandle;
            sp.displayParams.displayName = GlanceWindow;
            sp.key = "GLANCE_KEYTYPE_RANDOM";
            Glance.Visitor.StartSession(sp);
        }

        /// <summary>
        /// Returns without waiting; EndSession runs when the dispatcher reaches the queued item.
        /// </summary>
        public void EndGlanceSession()
        {
            System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                Glance.Visitor.EndSession();
            });
        }

        /// <summary>
        /// Runs EndSession on a thread-pool thread and blocks until it finishes, so the call
        /// completes without relying on the dispatcher queue.
        /// </summary>
        public void EndGlanceSessionOnAppQuit()
        {
            Task.Run(() =>
            {
                Glance.Visitor.EndSession();
            }).Wait();
        }

        /// <summary>
        /// Passes the flag straight to Glance.Visitor.Pause.
        /// </summary>
        public void PauseGlanceSession(bool status)
        {
            Glance.Visitor.Pause(status);
        }
    }

    /// <summary>
    /// A singleton that keeps the elements to hide and the screen ids loaded from PIIScreens.xml.
    /// </summary>
    public class GlanceFieldMasker
    {
        /// <summary>
        /// GlanceFieldMasker
        /// </summary>
        private static object syncRoot = new object();
        private static volatile GlanceFieldMasker instance;

        public static GlanceFieldMasker Instance
        {
            get
            {
                if (instance == null)
                {
                    //Singleton Creation
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new GlanceFieldMasker();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Static, so it is shared with GlanceVisitorHelper. It is set on agent connection and
        /// cleared at session end, and IsPIIElementPresent does nothing while it is false.
        /// </summary>
        public static bool IsAgentConnected = false;

        /// <summary>
        /// Occurs when the agent is connected, telling whether any element is masked.
        /// </summary>
        public event EventHandler<bool> ScreenSharingConnected = (a, b) => { };

        /// <summary>
        /// The list allows duplicates: MaskElements appends without checking, and Remove drops only
        /// the first match, so an element added twice needs two unmask calls.
        /// </summary>
        List<System.Windows.UIElement> listOfElementsToMask;

        /// <summary>
        /// Only the keys are used; every value is stored as null.
        /// </summary>
        Dictionary<string, List<string>> screenIdandPIITypeDictionary;

        private GlanceFieldMasker()
        {
            listOfElementsToMask = new List<System.Windows.UIElement>();
            screenIdandPIITypeDictionary = new Dictionary<string, List<string>>();
            ParseXML();
        }

        /// <summary>
        /// Loads PIIScreens.xml from the assembly's folder. Every Screen element at any depth
        /// contributes its id attribute, so two &lt;Screen id="A"/&gt; nodes yield one key "A". A
        /// missing file or bad XML is logged and leaves the set empty. A Screen without an id
        /// throws, which the catch logs, keeping only the ids gathered before it.
        /// </summary>
        void ParseXML()
        {
            string pathToFile = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\PIIScreens.xml";
            XmlDocument doc = new XmlDocument();
            // Setting the resolver to null on both the document and the reader means no external
            // resources referenced by the file are fetched.
            doc.XmlResolver = null;
            try
            {                
                using (XmlTextReader reader = new XmlTextReader(pathToFile))
                {
                    reader.XmlResolver = null;
                    doc.Load(reader);
                }

                XmlNodeList nl = doc.SelectNodes("//Screen");
                foreach (XmlNode n in nl)
                {
                    XmlAttribute attr = n.Attributes["id"];    
                    if (!screenIdandPIITypeDictionary.ContainsKey(attr.Value ))
                    {
                        screenIdandPIITypeDictionary.Add(attr.Value, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("GlanceScreenShare XML Parsing ", ex);
            }

        }

        //function to check component level Masking needed or not
        public bool DoesLabelContainPII(string labelString)
        {
            Boolean status = false;
            try
            {
                // The first pattern matches 3, 2 and 4 digits with optional dash or space
                // separators, so "123-45-6789", "123 45-6789" and "123456789" all match. The
                // second pattern matches 2 then 7 digits, as in "12-3456789". Both are anchored,
                // so "ID 123-45-6789" does not match. A null label throws inside the try and
                // yields false.
                String pattern1 = @"^\d{3}[- ]?\d{2}[- ]?\d{4}$";
                Boolean status1 = System.Text.RegularExpressions.Regex.Match(labelString, pattern1).Success;
                String pattern2 = @"^\d{2}[- ]?\d{7}$";
                Boolean status2 = System.Text.RegularExpressions.Regex.Match(labelString, pattern2).Success;
                status = (status1 || status2);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("GlanceScreenShare regex for Label", ex);
            }
            return status;
        }

        //function to check whether the screen contains PII elements
        public bool DoesScreenWithThisIdHavePII(string ScreenId)
        {            
            // An exact, case-sensitive key lookup against the ids loaded by ParseXML.
            if (screenIdandPIITypeDictionary.ContainsKey(ScreenId))
            {
                return true;
            }
            return false;
        }

        //callback function after agent is connected to check whether any element was masked
        public void AgentConnected()
        {            
            // The flag must be set first, because IsPIIElementPresent does nothing while it is
            // false.
            IsAgentConnected = true;
            IsPIIElementPresent();
        }

        //function to be called after session established and before agent connected to mask elements if current screen contains PII
        public void StartMasking()
        {
            // Pushes the list even with no agent connected, so elements registered before an agent
            // joins are hidden from the start.
            Glance.Visitor.SetMaskedElements(listOfElementsToMask);
        }

        /// <summary>
        /// With an agent connected, it raises true when any element is registered and false when
        /// the list is empty, then sends the list to Glance. For example, after masking two
        /// elements and unmasking both, it raises false and sends an empty list.
        /// </summary>
        public void IsPIIElementPresent()
        {
            try
            {
                if (IsAgentConnected)
                {
                    if (listOfElementsToMask.Count > 0)
                    {
                        ScreenSharingConnected(this, true);
                    }
                    else
                    {
                        ScreenSharingConnected(this, false);
                    }

                    Glance.Visitor.SetMaskedElements(listOfElementsToMask);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("ScreenShare:: Masking fields", ex);
            }
        }

        //Masks all the element in the list.
        public void MaskElements(List<UIElement> uiElement)
        {
            listOfElementsToMask.AddRange(uiElement);
            IsPIIElementPresent();
        }
        //Using this method will pass a List of UIElements to be UnMashed.
        public void UnMaskElements(List<System.Windows.UIElement> uiElement)
        {
            // The count check only skips the loop; the refresh below still runs, so subscribers
            // get the current state.
            if (uiElement.Count > 0)
            {
                foreach (UIElement element in uiElement)
                {
                    listOfElementsToMask.Remove(element);
                }
            }
            IsPIIElementPresent();
        }
        // callback function to be called on screen sharing connected
        public void GlanceScreenShareInMainWindow()
        {
            if (IsAgentConnected)
            {
                // Clears the list only while an agent is connected; otherwise it is left as it is.
                listOfElementsToMask.Clear();
                IsPIIElementPresent();
            }
        }
    }

    /// <summary>
    /// Names of the configuration keys; the helper's constructor reads GroupId.
    /// </summary>
    public class GlanceScreenShareConst
    {
        //App.config keys to set and retrieve values
        public const string GlanceScreenShareGroupID = "GlanceScreenShare.GroupId";
        public const string GlanceScreenShareSessionKeyLowerLimit = "GlanceScreenShare.SessionKeyLowerLimit";
        public const string GlanceScreenShareSessionKeyUpperLimit = "GlanceScreenShare.SessionKeyUpperLimit";
    }

}
