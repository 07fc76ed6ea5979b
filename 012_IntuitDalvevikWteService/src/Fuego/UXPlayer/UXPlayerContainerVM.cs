/*
 * Hosts one Fuego topic in the UX player. The constructor reads the flow definition file named in
 * configuration, builds a flow controller from it, then builds a FuegoPlayerShell on that
 * controller and subscribes to the shell's and the Fuego service's events. It then either plays
 * the topic at once or, for the "aca" topic while the connectivity experiment is active, shows an
 * online or offline prompt; NavigateToScreen later plays the topic. PlayTopic merges the default
 * context from GetContext with the caller's context. Shell events log metrics, and the
 * end-of-topic events also dispose the container and set a result code on the interview. Saves
 * come from the service's save event, UpdateValue and Remove; Dispose runs once, and SaveData
 * returns false after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows.Input;
using System.Windows.Documents;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Fuego.Interfaces.Capabilities;
using Intuit.Dalvevik.Wte.Fuego.Interfaces.FlowController;
using Intuit.Dalvevik.Wte.Fuego.Interfaces.Logger;
using Intuit.Dalvevik.Wte.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Wte.Fuego.Interfaces.Serializer;
using Intuit.Dalvevik.Wte.Fuego.Player.Core.Events;
using Intuit.Dalvevik.Wte.Fuego.Player.Core.EventArguments;
using Intuit.Dalvevik.Wte.Fuego.Player.Core.Logger;
using Intuit.Dalvevik.Wte.Fuego.Player.Core.Services;
using Intuit.Dalvevik.Wte.Fuego.Player.Interface.Capabilities;
using Intuit.Dalvevik.Wte.Service.Fuego.WPF;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Experimentation.Experiments;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.WinFlowController;
using Intuit.Dalvevik.Wte.Fuego.Player.Core;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Map.Base.Plugin;
using Intuit.Dalvevik.Map.Configuration;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Kernel.Config;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Map.Event;

using Intuit.Dalvevik.Wte.Fuego.JSONSerializer;
namespace Intuit.Dalvevik.Wte.Service.Fuego.UXPlayer
{
    /// <summary>
    /// Fuego unit used for displaying Fuego Topic using UX Player
    /// </summary>
    public class UXPlayerContainerVM : ViewModelBase, IDisposable, IUpdateValues
    {
        #region Fields
        /// <summary>
        /// FlowController - Used to manage Flow JO, Get Current Resolved PON and 
        /// Recalculate flow on update from user
        /// </summary>
        private IFuegoPlayerFlowController myFlowController;

        /// <summary>
        /// PlayerShell - Responsible for instantiating template
        /// and running Fuego topics
        /// </summary>
        private FuegoPlayerShell myPlayerShell;

        /// <summary>
        /// FuegoService
        /// </summary>
        private IFuegoService myFuegoService;

        /// <summary>
        /// Topic
        /// </summary>
        private string myTopic;

        /// <summary>
        /// Dispose call comes only once
        /// </summary>
        private bool myDisposed;

        /// <summary>
        /// Remove call comes only once
        /// </summary>
        private bool myRemoved;

        /// <summary>
        /// Default context - defined here and overriden by external context values
        /// </summary>
        private Dictionary<string, string> myDefaultContext;

        /// <summary>
        /// Context provided through external player
        /// </summary>
        private Dictionary<string, string> myContext;

        /// <summary>
        /// PlayerView
        /// </summary>
        private object myPlayerView;

        /// <summary>
        /// MyOnlineExperimentVisibility
        /// </summary>
        private bool myOnlineExperimentVisibility;

        /// <summary>
        /// myOfflineExperimentVisibility
        /// </summary>
        private bool myOfflineExperimentVisibility;

        /// <summary>
        /// myOnlineAction
        /// </summary>
        private RelayCommand<Object> myOnlineAction;

        /// <summary>
        /// myOfflineAction
        /// </summary>
        private RelayCommand<Object> myOfflineAction;

        /// <summary>
        /// myNavigationAction
        /// </summary>
        private RelayCommand<Object> myNavigationAction;

        /// <summary>
        /// myShowNotConnectedMessage
        /// </summary>
        private bool myShowNotConnectedMessage;

        /// <summary>
        /// myDisableExperiment
        /// </summary>
        private bool myDisableExperiment;

        /// <summary>
        /// myShowErrorMessage
        /// </summary>
        private bool myShowErrorMessage;

        #endregion

        #region Properties
        /// <summary>
        /// Getter for FlowController
        /// </summary>
        public IFuegoPlayerFlowController FlowController
        {
            // Null until CreateFlowJo succeeds, and null again after Dispose.
            get { return myFlowController; }
        }

        /// <summary>
        /// Getter for PlayerShell
        /// </summary>
        public FuegoPlayerShell PlayerShell
        {
            // Created only when flow initialization succeeded, and cleared to null by Dispose.
            get { return myPlayerShell; }
        }

        /// <summary>
        /// Getter for FuegoService
        /// </summary>
        public IFuegoService FuegoService
        {
            // Resolved from Ioc only on successful flow initialization, and set to null by
            // Dispose.
            get { return myFuegoService; }
        }
        #endregion

        #region ACA experiement EventMetrics
        /// <summary>
        /// connectivityExperimentMetrics
        /// </summary>
        Dictionary<String, String> connectivityExperimentMetrics = new Dictionary<String, String>();
        #endregion

        /// <summary>
        /// FuegoTopicVisibilty
        /// </summary>
        private bool myFuegoTopicVisibility = true;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="topicName"></param>
        /// <param name="contentContext"></param>
        public UXPlayerContainerVM(
            String topicName,
            Dictionary<String, String> contentContext)
        {
            // Declared outside the try so the failure check after the catch block can read it.
            IntializationResult flowJobInitializationResult = null;
            
            // Any exception thrown in setup, including one from Ioc resolution or PlayTopic, is
            // logged and rethrown as a FuegoServiceOperationException with code 80005 that carries
            // the original message.
            try
            {
                // Setup topic context
                myContext = contentContext;
                
                // Set the topic
                myTopic = topicName;

                // initialize the flow controller and congiure it
                flowJobInitializationResult = CreateFlowJo();
                
                // if all is well, continue
                if (flowJobInitializationResult.Success && myFlowController != null)
                {
                    // get fuego-specific shared core services
                    myFuegoService = Ioc.Resolve<IFuegoService>();
                    // The interview service and the serializer are used only as arguments to the
                    // player shell constructor below.
                    IInterviewService interviewService = Ioc.Resolve<IInterviewService>();
                    IJsonSerializer serializer = JSONSerializer.JsonSerializer.GetSerializer(SerializerType.Microsoft);
                    
                    // Set application-wide services such as image loading, logging, help and image caching
                    FuegoPlayerShell.ImageLoader = Ioc.Resolve<IImageLoader>();
                    // These are assigned on the FuegoPlayerShell type rather than on an instance,
                    // and before the shell is constructed, so each new container sets them again.
                    FuegoPlayerShell.Logger = Ioc.Resolve<ILogger>();
                    FuegoPlayerShell.PONHelp = Ioc.Resolve<IHelp>();
                    FuegoPlayerShell.ToolTip = Ioc.Resolve<IToolTip>();

                    // initialize the player shell to manage template loading and control rendering
                    myPlayerShell = new FuegoPlayerShell(myFlowController, interviewService, serializer);

                    // Register events
                    RegisterEventHandlers();

                    //Add view model
                    UpdateValueManager.AddHandler(this);

                    // Built once here; PlayTopic later lays myContext over these defaults on each
                    // play.
                    myDefaultContext = GetContext();
                }

                // IsACAExperimentDisabled is evaluated first. The topic name is lowered before the
                // comparison, so "ACA" or "Aca" also match. When this branch is taken the topic is
                // not played here; one prompt is shown instead and NavigateToScreen plays the
                // topic after the user chooses.
                if (!IsACAExperimentDisabled() && !String.IsNullOrEmpty(topicName) && 
                    topicName.ToLower() == "aca")
                {
                    // The connectivity result decides which prompt is shown and is recorded under
                    // "Type" in the metrics that NavigateToScreen sends later.
                    if (IsNetworkAvailable())
                    {
                        connectivityExperimentMetrics["Type"] = "Online";
                        // The property setter also hides the topic and the offline prompt.
                        OnlineExperimentVisibility = true;
                    }
                    else
                    {
                        connectivityExperimentMetrics["Type"] = "Offline";
                        // The property setter also hides the topic and the online prompt.
                        OfflineExperimentVisibility = true;
                    }
                }
                else
                {
                    // Play Topic
                    PlayTopic();
                }
            }
            catch (Exception exception)
            {
                // The exception is concatenated into the message, so its full text, including the
                // stack trace, goes to the log.
                Logger.Instance().Error("UXPlayerContainerVM: Initialization failed" + exception);

                // Only the original message is carried into the new exception; the original stack
                // trace is recorded only in the log line above.
                FuegoServiceOperationException fuegoEx = FuegoServiceOperationException.BuildFuegoServiceOperationException(
                    80005, exception.Message, "Fuego", "UXPlayerContainerVM", this.GetType().ToString());

                throw fuegoEx;
            }
            // Reached only when the try block did not throw. A failed flow initialization is
            // reported here, outside the try, so the catch above does not wrap it again under code
            // 80005.
            if (flowJobInitializationResult != null)
            {
                if (!flowJobInitializationResult.Success)
                {
                    // The partly built instance is disposed before throwing; Dispose copes with a
                    // null shell and a null service.
                    Dispose();

                    String errorMessage = flowJobInitializationResult.ErrorMessage;
                    if (!String.IsNullOrEmpty(flowJobInitializationResult.ExceptionErrorMessage))
                    {
                        // The two messages are joined without a separator. Example: ErrorMessage
                        // "Exception thrown" and ExceptionErrorMessage "Access denied" give
                        // "Exception thrownException=Access denied".
                        errorMessage = flowJobInitializationResult.ErrorMessage + "Exception=" + flowJobInitializationResult.ExceptionErrorMessage;
                    }

                    // Code 80002 is used for a failed flow initialization, as distinct from 80005
                    // for an exception in the constructor.
                    FuegoServiceOperationException fuegoEx = 
                        FuegoServiceOperationException.BuildFuegoServiceOperationException(
                        80002,
                        errorMessage, "Fuego", 
                        "UXPlayerContainerVM", this.GetType().ToString());

                    throw fuegoEx;
                }
            }
        }

        /// <summary>
        /// NavigationManager_ShowImageClicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void myNavigationManager_ShowImageClicked(object sender, EventArgs e)
        {
            // The shell raises plain EventArgs; anything other than ShowImageEventArgs is ignored.
            ShowImageEventArgs args = e as ShowImageEventArgs;

            if (args != null)
            {
                // A new UXPlayerImage is built from the event's metadata and shown for each click.
                UXPlayerImage player = new UXPlayerImage(args.Metadata);
                player.Show();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void PlayTopic()
        {
            // Needs myPlayerShell to be set. It is called from the constructor and from
            // NavigateToScreen.
            Logger.Instance().Info("UXPlayerContainerVM.PlayTopic topic=" + myTopic);
            
            // Merge Default context and external context
            Dictionary<string, string> context = new Dictionary<string, string>();

            // Defaults are copied first so that the external values copied next replace any shared
            // key. Example: a default of lang=en and an external lang=es give lang=es, and all
            // other default keys stay.
            if (myDefaultContext != null && myDefaultContext.Count > 0)
            {
                foreach (KeyValuePair<string, string> kvp in myDefaultContext)
                {
                    context.Add(kvp.Key, kvp.Value);
                }
            }

            // A null external context is allowed; the topic then plays with the defaults only.
            if (myContext != null)
            {
                foreach (KeyValuePair<string, string> kvp in myContext)
                {
                    // The indexer is used rather than Add because Add would throw on a key that is
                    // already present among the defaults.
                    context[kvp.Key] = kvp.Value;
                }
            }

            // Trigger play with the latest context options
            PlayerView = myPlayerShell.Play(myTopic, context);

        }
		/// <summary>
        /// GetContext
        /// </summary>
        /// <returns>Dictionary of context key value pairs</returns>
        internal Dictionary<string, string> GetContext()
        {
            // Each call returns a new dictionary. Every key except offeringVersion has a fixed
            // value.
            Dictionary<string, string> context = new Dictionary<string, string>();
            context.Add("form", "large"); // large, small, tablet
            context.Add("lang", "en");
            context.Add("taxYear", "2015");
            context.Add("jsonSchemaVersion", "1.1");
            context.Add("offering", "Intuit.platform.turbotaxwindows");
            context.Add("fuegoJSVersion", "0.7.11");
            context.Add("recipe", "default");
            // Fallback version used when the executable's version can't be read; the empty catch
            // below keeps this value.
            string appver = "2015.0.0";
            try
            {
                // Reads the assembly name of the running executable file; any failure leaves the
                // fallback value in place.
                System.Reflection.AssemblyName aName =
                System.Reflection.AssemblyName.GetAssemblyName(System.Windows.Forms.Application.ExecutablePath);
                appver = aName.Version.ToString();
            }
            catch (Exception)
            {
            }
            // Added after the try so the key is present whether or not the version lookup worked.
            context.Add("offeringVersion", appver);
            return context;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private IntializationResult CreateFlowJo()
        {
            // Starts as a failure with empty messages; only the result of fcontroller.Init() can
            // turn it into a success.
            IntializationResult result = new IntializationResult() { Success = false, ErrorMessage = String.Empty, ExceptionErrorMessage = String.Empty };
            try
            {
                // Paired with Stop in the finally block, so the timing is closed on every path,
                // including exceptions.
                Intuit.Dalvevik.Map.Logging.PerformanceTracking.Start("Fuego.FlowJo.Start");

                //Get flowjo file path
                IBaseConfiguration wntaConfiguration = ConfigManager.GetConfiguration("WntaConfiguration");
                // With an empty default, a missing key leads to the "path is missing" branch
                // below.
                String flowJOPath = wntaConfiguration.GetString("Fuego.Services.FlowJo.Path", String.Empty);

                if (!String.IsNullOrEmpty(flowJOPath))
                {
                    if (File.Exists(flowJOPath))
                    {
                        // The whole file is read as text and passed to the factory to build an
                        // XML-backed controller.
                        String flowJo = File.ReadAllText(flowJOPath);
                        IFuegoPlayerFlowController fcontroller = Intuit.Dalvevik.Wte.WinFlowController.FlowController.Instance.GetFlowController(FlowControllersTypes.XMLBackedController, flowJo);
                        // Init's result replaces the local one, so its Success flag and messages
                        // are what the constructor reports.
                        result = fcontroller.Init();

                        if (result.Success)
                        {
                            // The field is assigned only when Init succeeds.
                            myFlowController = fcontroller;
                        }
                    }
                    else
                    {
                        result.Success = false;
                        result.ErrorMessage = "FlowJo file does not exist in the specificed path=" + flowJOPath;
                        Logger.Instance().Error("CreateFlowJo: " + result.ErrorMessage);
                    }
                }
                else
                {
                    result.Success = false;
                    result.ErrorMessage = "FlowJo path is missing in WNTA.Config";
                    Logger.Instance().Error("CreateFlowJo: " + result.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.ExceptionErrorMessage = ex.Message;
                // The exception's own text goes into ExceptionErrorMessage, which the constructor
                // appends to ErrorMessage.
                result.ErrorMessage = "Exception thrown";

                Logger.Instance().Error("CreateFlowJo: " + result.ErrorMessage, ex);
            }
            finally
            {
                // On failure, any controller held in the field is disposed and cleared, so the
                // constructor's "Success && myFlowController != null" test and Dispose find no
                // controller.
                if (!result.Success && myFlowController != null)
                {
                    myFlowController.Dispose();
                    myFlowController = null;
                }
                Intuit.Dalvevik.Map.Logging.PerformanceTracking.Stop("Fuego.FlowJo.Start");
            }

            return result;
        }

        /// <summary>
        /// Getter - Setter for PlayerView. External consumers can access this property to
        /// get updates about control which need to be bound to UI.
        /// </summary>
        public Object PlayerView
        {
            // The setter raises change notification on every assignment, even when the same object
            // is set again.
            get
            {
                return myPlayerView;
            }
            set
            {
                myPlayerView = value;

                // Raise property change
                OnPropertyChanged("PlayerView");
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void RegisterEventHandlers()
        {
            // Called from the constructor only after myPlayerShell and myFuegoService are both
            // set; myFuegoService is used here without a null check.
            Logger.Instance().Info("UXPlayerContainerVM.RegisterEventHandlers");

            if (myPlayerShell != null)
            {
                // Help and image clicks only log metrics or show an image. Topic begin and screen
                // begin log metrics, and the two topic end events also dispose this instance.
                myPlayerShell.HelpLinkClicked += new EventHandler(OnHelpRequested);
                myPlayerShell.ShowImageClicked += new EventHandler(myNavigationManager_ShowImageClicked);
                myPlayerShell.ScreenBegin += new EventHandler(OnScreenBegin);
                myPlayerShell.TopicBegin += new EventHandler(OnTopicBegin);      
                myPlayerShell.TopicEnd += new EventHandler(OnTopicCompleted);
                myPlayerShell.TopicEndJumBack += new EventHandler(OnLeaveTopicAndJumpBack);
            }

            // These events let the host service make this instance save or dispose itself.
            myFuegoService.SaveEvent += new EventHandler(OnFuegoServiceSaveEvent);
            myFuegoService.UnloadEvent += new EventHandler(OnFuegoServiceUnloadEvent);
        }

        /// <summary>
        /// OnFuegoServiceUnloadEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFuegoServiceUnloadEvent(object sender, EventArgs e)
        {
            // Disposes this instance, which also removes this handler from the service.
            Logger.Instance().Info("UXPlayerContainerVM.OnFuegoServiceUnloadEvent");

            // unload the player
            Dispose();
        }

        /// <summary>
        /// OnFuegoServiceSaveEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFuegoServiceSaveEvent(object sender, EventArgs e)
        {
            // The boolean result of the save is not passed back to the service.
            Logger.Instance().Info("UXPlayerContainerVM.OnFuegoServiceSaveEvent");
            SaveData();
        }

        /// <summary>
        /// 
        /// </summary>
        private void UnRegisterEventHandlers()
        {
            // Called from Dispose before the shell and the service are released. Each removal
            // creates a new EventHandler, and it still detaches the earlier subscription because
            // delegates compare equal by target and method.
            Logger.Instance().Info("UXPlayerContainerVM.UnRegisterEventHandlers");

            if (myFuegoService != null)
            {
                myFuegoService.SaveEvent -= new EventHandler(OnFuegoServiceSaveEvent);
                myFuegoService.UnloadEvent -= new EventHandler(OnFuegoServiceUnloadEvent);
            }
            if (myPlayerShell != null)
            {
                myPlayerShell.TopicBegin -= new EventHandler(OnTopicBegin);
                myPlayerShell.TopicEnd -= new EventHandler(OnTopicCompleted);
                myPlayerShell.TopicEndJumBack -= new EventHandler(OnLeaveTopicAndJumpBack);
            }
        }

        /// <summary>
        /// OnLeaveTopicAndJumpBack
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void OnLeaveTopicAndJumpBack(object sender, EventArgs e)
        {
            // Invoke forgiveness on going back to interview
            Dispose();
            // Dispose runs first. When no interview is resolved, only the teardown happens.
            IInterview interview = Ioc.TryResolve<IInterview>();
            if (interview != null)
            {
                //Set result code to 1004: User back out from topic
                interview.SetUserControlResultCode(1004);
            }
        }

        /// <summary>
        /// OnTopicCompleted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void OnTopicCompleted(object sender, EventArgs e)
        {
            // Invoke forgiveness on going back to interview
            Dispose();

            // Send metrics for topic completed
            Dictionary<string, string> metrics = new Dictionary<string, string>();
            // myTopic is still readable after Dispose, which clears only the shell, the controller
            // and the service.
            metrics.Add("Topic", myTopic);
            FuegoMetricsEvents.LogMetrics("Fuego.Usage.TopicCompleted", metrics);

            //Set result code to 1005: User completes the topic normally
            IInterview interview = Ioc.TryResolve<IInterview>();
            // When no interview is resolved, only the teardown and the metric happen.
            if (interview != null)
            {
                interview.SetUserControlResultCode(1005);
            }
        }

        /// <summary>
        /// OnTopicBegin
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void OnTopicBegin(object sender, EventArgs e)
        {
            // The topic name comes from this container, not from the event arguments.
            Dictionary<string, string> metrics = new Dictionary<string, string>();
            metrics.Add("Topic", myTopic);
            FuegoMetricsEvents.LogMetrics("Fuego.Usage.TopicStarted", metrics);
        }

        /// <summary>
        /// SaveData
        /// </summary>
        /// <returns>Did the save go through</returns>
        public bool SaveData()
        {
            // Called from the service's save event, from UpdateValue and from Remove.
            Logger.Instance().Info("UXPlayerContainerVM.SaveData");

            // After Dispose the shell is null, so returning false here keeps Save from being
            // called on it.
            if (myDisposed)
            {
                return false;
            }

            Logger.Instance().Info("UXPlayerContainerVM.SaveData: Moving ahead to call Save on the PlayerShell");
            try
            {
                // Trigger save
                // There is not guarantee that everything passed in the state currently relates to the current screen
                // so we avoid passing the state object, and leave the lock to the saved state to the callee
                Intuit.Dalvevik.Map.Logging.PerformanceTracking.Start("Fuego.Save");
                // The shell's result is returned unchanged. If Save throws, the exception is
                // logged below and the method returns false.
                bool save = myPlayerShell.Save();
                Intuit.Dalvevik.Map.Logging.PerformanceTracking.Stop("Fuego.Save");
                return save;
            }
            catch (Exception ex)
            {
                Logger
                    .Instance()
                    .Error("Exception while Saving Data on Fuego Topic", ex);
            }

            return false;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Passes true, so the managed cleanup below runs.
            Dispose(true);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            Logger.Instance().Info("UXPlayerContainerVM.Dispose myDisposed=" + myDisposed + ",disposing=" + disposing);

            // Makes repeated calls harmless. The end-of-topic events, the unload event, Remove and
            // the constructor's failure path can each call Dispose.
            if (myDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Handlers are detached first so that no shell or service event reaches this
                // instance while its fields are cleared. The shell is disposed before the
                // controller it was constructed with.
                try
                {
                    // Unregister events
                    UnRegisterEventHandlers();

                    // Dispose player shell first
                    if (myPlayerShell != null)
                    {
                        myPlayerShell.Dispose();
                        myPlayerShell = null;
                    }

                    if (myFlowController != null)
                    {
                        myFlowController.Dispose();
                        myFlowController = null;
                    }

                    // Set the service to null
                    myFuegoService = null;

                    // Indicate that the object was marked disposed
                    myDisposed = true;
                }
                catch (Exception Ex)
                {
                    // After a failure the remaining references are dropped without being disposed,
                    // and the flag below is still set, so the instance counts as disposed either
                    // way.
                    Logger.Instance().Error("Exception while disposing", Ex);
                    myPlayerShell = null;
                    myFlowController = null;
                    myFuegoService = null;
                }
                myDisposed = true;
            }
        }

        /// <summary>
        /// UpdateValue
        /// </summary>
        /// <param name="updatedForm"></param>
        public void UpdateValue(string updatedForm)
        {
            // Part of IUpdateValues and registered through UpdateValueManager.AddHandler in the
            // constructor. The form name is ignored, and any update triggers a full save.
            SaveData();
        }

        /// <summary>
        /// Remove
        /// </summary>
        public void Remove()
        {
            // Saves and then disposes, at most once per instance.
            Logger.Instance().Info("UXPlayerContainerVM.Remove myRemoved=" + myRemoved);

            // Guarded separately from myDisposed. If Dispose already ran, the save below simply
            // returns false.
            if (myRemoved)
            {
                return;
            }

            // Set before saving, so a reentrant call made during the save returns early.
            myRemoved = true;

            // Save Data
            SaveData();

            // Call Dispose
            Dispose();
        }

        /// <summary>
        /// OnHelpRequested
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void OnHelpRequested(object sender, EventArgs e)
        {
            // Rebuilds the visible text of the clicked help link from its inlines, for the metrics
            // record.
            HelpEventArgs helpEventArgs = e as HelpEventArgs;

            if (helpEventArgs != null)
            {
                string linkText = string.Empty;
                // Run text is appended directly. For a Hyperlink only its first inline counts, and
                // only when that inline is a Run; other kinds of inline add nothing. Example: Run
                // "What is " followed by a Hyperlink whose first inline is Run "AGI?" gives "What
                // is AGI?".
                foreach (Inline inline in helpEventArgs.InlineItems)
                {
                    Run text = inline as Run;
                    Hyperlink hyperlink = inline as Hyperlink;
                    if (text != null)
                    {
                        linkText += text.Text;
                    }
                    else if (hyperlink != null && hyperlink.Inlines != null)
                    {
                        Run run = hyperlink.Inlines.FirstInline as Run;
                        if (run != null)
                        {
                            linkText += run.Text;
                        }
                    }
                }

                // Dictionary.Add throws if a key repeats, but these four keys are distinct
                // literals.
                Dictionary<string, string> helpLinkClickedMetrics = new Dictionary<string, string>();
                helpLinkClickedMetrics.Add("PON ID", helpEventArgs.PONID);
                helpLinkClickedMetrics.Add("PON Text", linkText);
                helpLinkClickedMetrics.Add("ScreenID", helpEventArgs.ScreenID);
                helpLinkClickedMetrics.Add("Topic", helpEventArgs.Topic);
                FuegoMetricsEvents.LogMetrics("Fuego.Help.HelpLinkClicked", helpLinkClickedMetrics);
            }
        }
        /// <summary>
        /// OnScreenBegin
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void OnScreenBegin(object sender, EventArgs e)
        {
            // Arguments of any other type are ignored, and no metric is logged for them.
            ScreenBeginEventArgs screenBeginEventArgs = e as ScreenBeginEventArgs;
            if (screenBeginEventArgs != null)
            {
                Dictionary<string, string> screenInformationMetrics = new Dictionary<string, string>();
                screenInformationMetrics.Add("ScreenID", screenBeginEventArgs.ScreenID);
                screenInformationMetrics.Add("Topic", screenBeginEventArgs.Topic);
                FuegoMetricsEvents.LogMetrics("Fuego.ScreenInformation", screenInformationMetrics);
            }
        }

        /// <summary>
        /// OnlineExperimentVisibility
        /// </summary>
        public bool OnlineExperimentVisibility
        {
            get
            {
                return myOnlineExperimentVisibility;
            }
            // Setting any of the three panel flags true clears the other two, so at most one of
            // them stays true. Setting a flag false clears only that flag, so all three can end up
            // false.
            set
            {
                myOnlineExperimentVisibility = value;
                // The cascaded assignments only set false, which never cascades further, so the
                // setters do not recurse without end.
                if (value)
                {
                    FuegoTopicVisibility = false;
                    OfflineExperimentVisibility = false;
                }
                OnPropertyChanged("OnlineExperimentVisibility");
            }
        }

        /// <summary>
        /// OfflineExperimentVisibility
        /// </summary>
        public bool OfflineExperimentVisibility
        {
            get
            {
                return myOfflineExperimentVisibility;
            }
            set
            {
                myOfflineExperimentVisibility = value;
                // Mirrors the online setter: true hides the online prompt and the topic.
                if (value)
                {
                    OnlineExperimentVisibility = false;
                    FuegoTopicVisibility = false;
                }
                OnPropertyChanged("OfflineExperimentVisibility");
            }
        }

        /// <summary>
        /// FuegoTopicVisibility
        /// </summary>
        public bool FuegoTopicVisibility
        {
            get
            {
                return myFuegoTopicVisibility;
            }
            set
            {
                myFuegoTopicVisibility = value;
                // True hides both prompts; NavigateToScreen sets this after playing the topic.
                if (value)
                {
                    OfflineExperimentVisibility = false;
                    OnlineExperimentVisibility = false;
                }
                OnPropertyChanged("FuegoTopicVisibility");
            }
        }

        /// <summary>
        /// OnlineAction
        /// </summary>
        public ICommand OnlineAction
        {
            // Created on the first get and reused afterward. GoOnline ignores the command
            // parameter.
            get
            {
                if (myOnlineAction == null)
                {
                    myOnlineAction = new RelayCommand<object>(o => GoOnline(o));
                }
                return myOnlineAction;
            }
        }

        /// <summary>
        /// GoOnline
        /// </summary>
        /// <param name="sender"></param>
        private void GoOnline(object sender)
        {
            // The not-connected message appears only if the network check fails at click time.
            // Either way DisableExperiment is set, so the next navigation plays the topic.
            ShowNotConnectedMessage = !IsNetworkAvailable() ? true : false ;
            DisableExperiment = true;
            // Stored beside the "Type" key set in the constructor; a later button click overwrites
            // it.
            connectivityExperimentMetrics["Action"] = "GoOnline";
        }

        /// <summary>
        /// OfflineAction
        /// </summary>
        public ICommand OfflineAction
        {
            get
            {
                if (myOfflineAction == null)
                {
                    myOfflineAction = new RelayCommand<object>(o => StayOffline(o));
                }
                return myOfflineAction;
            }
        }

        /// <summary>
        /// StayOffline
        /// </summary>
        /// <param name="sender"></param>
        private void StayOffline(object sender)
        {
            // Clears any not-connected message left by an earlier GoOnline click and enables
            // navigation.
            ShowNotConnectedMessage = false;
            DisableExperiment = true;
            connectivityExperimentMetrics["Action"] = "GoOffline";
        }

        /// <summary>
        /// NavigationAction
        /// </summary>
        public ICommand NavigationAction
        {
            get
            {
                if (myNavigationAction == null)
                {
                    // Created on the first get and reused afterward, like the two choice commands.
                    myNavigationAction = new RelayCommand<object>(o => NavigateToScreen(o));
                }
                return myNavigationAction;
            }
        }

        /// <summary>
        /// NavigateToScreen
        /// </summary>
        /// <param name="sender"></param>
        private void NavigateToScreen(object sender)
        {
            // DisableExperiment is set only by GoOnline or StayOffline, so navigating before
            // choosing shows the error message instead.
            if (DisableExperiment)
            {
                // Stores the shown flag for the active return first, so IsACAExperimentDisabled
                // returns true next time and the topic plays directly.
                DisableACAExperiment();
                // Send action metrics
                ConnectivityCheckExperiment.Instance.SendAction(ConnectivityCheckExperiment.Instance.ExperimentName, connectivityExperimentMetrics);
                // The same metrics dictionary, holding Type and Action, is also published as a map
                // metrics event.
                EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null,
                                            new MetricsAggregatorEventArgs(
                                            ConnectivityCheckExperiment.Instance.ExperimentName,
                                            connectivityExperimentMetrics));
                // The topic plays before its panel is made visible; making it visible hides both
                // prompts.
                PlayTopic();
                FuegoTopicVisibility = true;
            }
            else
            {
                ShowErrorMessage = true;
            }
        }

        /// <summary>
        /// ShowNotConnectedMessage
        /// </summary>
        public bool ShowNotConnectedMessage
        {
            get
            {
                return myShowNotConnectedMessage;
            }
            set
            {
                myShowNotConnectedMessage = value;
                OnPropertyChanged("ShowNotConnectedMessage");
            }
        }

        /// <summary>
        /// DisableExperiment
        /// </summary>
        public bool DisableExperiment
        {
            get
            {
                return myDisableExperiment;
            }
            set
            {
                // Set by either choice button and read by NavigateToScreen to decide whether
                // navigation may proceed.
                myDisableExperiment = value;
                OnPropertyChanged("DisableExperiment");
            }
        }

        /// <summary>
        /// ShowErrorMessage
        /// </summary>
        public bool ShowErrorMessage
        {
            get
            {
                return myShowErrorMessage;
            }
            set
            {
                myShowErrorMessage = value;
                OnPropertyChanged("ShowErrorMessage");
            }
        }

        /// <summary>
        /// IsACAExperimentDisabled
        /// </summary>
        /// <returns></returns>
        private bool IsACAExperimentDisabled()
        {
            // Returns true when the experiment is off for this machine or when the preference for
            // the active return is stored as true. A missing preference, a missing configuration
            // or an exception gives false, which lets the experiment show.
            bool isDisabled = false;
            try
            {
                Logger.Instance().Info("UXPlayerContainerVM::IsACAExperimentDisabled - Check if machine is in ConnectivityCheckExperiment");
                if (!ConnectivityCheckExperiment.Instance.IsExperimentOn())
                {
                    return true;
                }

                Logger.Instance().Info("UXPlayerContainerVM::IsACAExperimentDisabled - Get ACAExperiementation setting from WntaPreferences file");
                IBaseConfiguration pref = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                if (pref != null)
                {
                    // The key is built per active return by GetExperimentStateID, and it defaults
                    // to false.
                    isDisabled = pref.GetBoolean(GetExperimentStateID(), false);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("UXPlayerContainerVM::IsACAExperimentDisabled - Failed to get ACAExperiment setting from WntaPreferences file", ex);
            }

            return isDisabled;
        }

        /// <summary>
        /// DisableACAExperiment
        /// </summary>
        private void DisableACAExperiment()
        {
            try
            {
                Logger.Instance().Info("UXPlayerContainerVM::DisableACAExperiment - Set ACAExperiment setting in WntaPreferences file");
                IBaseConfiguration pref = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                if (pref != null)
                {
                    // Writes the same key that IsACAExperimentDisabled reads, then stores the
                    // whole preferences configuration.
                    pref.SetBoolean(GetExperimentStateID(), true);
                    ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, pref);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the prompt can appear again for this return.
                Logger.Instance().Error("UXPlayerContainerVM::DisableACAExperiment - Failed to set the settings in WntaPreferences file", ex);
            }
        }

        /// <summary>
        /// GetExperimentStateID
        /// </summary>
        /// <returns></returns>
        private string GetExperimentStateID()
        {
            // The key is the active return's Id followed by "ConnectivityExperimentShown".
            // Example: Id "R1" gives "R1ConnectivityExperimentShown". With no active return the
            // key is just the suffix.
            string stateID = string.Empty;
            ITaxDataModelService tdmSvc = Ioc.TryResolve<ITaxDataModelService>();
            if (tdmSvc != null && tdmSvc.ActiveTaxReturnProject != null)
                stateID = tdmSvc.ActiveTaxReturnProject.Id;

            return stateID + "ConnectivityExperimentShown";
        }

        /// <summary>
        /// isNetworkAvailable
        /// </summary>
        /// <returns></returns>
        private bool IsNetworkAvailable()
        {
            // Returns true for the first interface that is up, is neither tunnel nor loopback, and
            // has both received and sent IPv4 bytes. An exception is logged and treated as
            // offline.
            try
            {
                // The system-wide check comes first; when it reports no network, the scan of each
                // interface is skipped.
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
                    foreach (NetworkInterface ni in interfaces)
                    {
                        if (ni.OperationalStatus == OperationalStatus.Up &&
                            ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                            ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        {
                            IPv4InterfaceStatistics statistics = ni.GetIPv4Statistics();
                            // Requiring traffic in both directions skips adapters that are up but
                            // have not exchanged any data.
                            if ((statistics.BytesReceived > 0) && (statistics.BytesSent > 0))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Failed to check the internet connectivity.", ex);
            }
            return false;
        }
    }
}
