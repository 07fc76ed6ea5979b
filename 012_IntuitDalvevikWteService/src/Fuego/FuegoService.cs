/*
 * Hosts the Fuego web player inside the desktop interview through a lazily created singleton that
 * starts the Fuego services, builds a WebPlayerContainer for a topic, and lets subscribers save
 * and unload through SaveEvent and UnloadEvent. Initialize must run before PlayTopic, which throws
 * when the service health check fails. Initialize also registers ServiceBusAsyncCallProcessor, so
 * queued service-bus requests run on the notifying thread's synchronization context, and it may
 * start a background warm-up of the Java interview service. PlayTopic passes resume, direction,
 * source topic and form id to the player through static WebPlayerContainerVM fields.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.ServiceBusWindows;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.Service.Fuego.WebPlayer;
using Intuit.Dalvevik.Wte.Service.Fuego.Services;
using Intuit.Dalvevik.Wte.Service.Analytics.Replatforming;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter;
using Intuit.Dalvevik.Wte.Service.Experimentation;
using IntuitTaxInterop;
using Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.PlayerV2Experiment;
using System.Threading.Tasks;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Wte.Service.Replatforming;

namespace Intuit.Dalvevik.Wte.Service.Fuego
{
    public class BreadcrumbEventArgs : EventArgs
    {
        public string BreadcrumbSegmentData { get; set; }
    }

    public class BreadcrumbRevertedEventArgs : EventArgs
    {
    }

    public class FuegoService : IFuegoService
    {
        #region Constructors

        /// <summary>
        /// The first read builds the service and registers it in Ioc as IFuegoService, so later Ioc
        /// resolutions get this same object; later reads return the cached field.
        /// </summary>
        public static IFuegoService Instance
        {
            get
            {
                if(myFuegoService == null)
                {
                    myFuegoService = new FuegoService();
                    Ioc.Register<IFuegoService>(myFuegoService);
                }
                return myFuegoService;
            }
        }

        private static IFuegoService myFuegoService;
        /// <summary>
        /// Debug-menu override of the player version; GetPlayerVersion ignores any value other than
        /// v1 or v2 (case-insensitive), including the initial "default".
        /// </summary>
        private string playerVersionSetFromDebugMenu = "default";
        private Dictionary<string, string> versionList = new Dictionary<string, string>();

    /// <summary>
    /// Internal, so code outside the assembly reaches the service through Instance.
    /// </summary>
    internal FuegoService()
    {
        Logger.Instance().Info(@"FuegoService.FuegoService ctor");
        
        ServiceBus.SetLogger(new Intuit.Dalvevik.Wte.Service.Fuego.Services.ServiceBusLogger());
        // Disallows multithreaded service-bus use; this is set once here, before Initialize
        // registers the async notifier.
        ServiceBus.IsMultiThreadAllowed = false;

        // Registers the default A/B test processor only when Ioc has none, so an earlier
        // registration is kept.
        if (Ioc.TryResolve<IABTestInfoProcessor>() == null)
        {
            Ioc.Register<IABTestInfoProcessor>(FABTestInfoProcessor.Instance());
        }
        Logger.Instance().Debug("FuegoService is initialized on thread id : " + System.Threading.Thread.CurrentThread.ManagedThreadId);

    }

        #endregion

        #region Events

        public event EventHandler UnloadEvent;

        public event EventHandler SaveEvent;

        #endregion

        #region IFuegoService Methods

        #region Service Startup and Shutdown

        /// <summary>
        /// Returns true only when the services report good health after Start. A Start that throws,
        /// or that leaves health bad, gives false. The Java warm-up is launched whenever Start and
        /// the metric call complete without an exception, and it does not change the result.
        /// </summary>
        public bool Initialize()
        {
            Logger.Instance().Info(@"FuegoService.Initialize");
            bool success = false;
            try
            {
                // Register service bus callback processor.
                ServiceBus.RegisterAsyncCallNotifier(new ServiceBusAsyncCallProcessor());

                PerformanceTracking.Start(FuegoMetricsEvents.FuegoServicesStart);
                FuegoServicesManager.Instance.Start();
                // The elapsed value from Stop is sent as the StartupTime metric as a string, e.g.
                // 850 becomes "850".
                long startupTime = PerformanceTracking.Stop(FuegoMetricsEvents.FuegoServicesStart);
                Dictionary<string,string> parameters = new Dictionary<string, string>();
                parameters.Add("StartupTime",startupTime.ToString());
                FuegoMetricsEvents.LogMetrics(FuegoMetricsEvents.FuegoServicesStart, parameters);
                
                if(FuegoServicesManager.Instance.IsServiceHealthGood())
                {
                    Logger.Instance().Info("FuegoService.Initialize: Success");
                    success = true;
                }
                InitilizeJavaInterviewService();
            }
            catch(Exception ex)
            {
                success = false;
                Logger.Instance().Error(ex);
            }
            return success;
        }

        /// <summary>
        /// Does nothing unless Lockheed contingency is enabled; errors from the check or from
        /// launching the task go to the cloud log and are swallowed, so Initialize's result is
        /// unaffected.
        /// </summary>
        private void InitilizeJavaInterviewService()
        {
            try
            {
                if (!LockheedContingencyController.Instance.IsLockheedEnabled())
                    return;

                InitInterviewServiceDesktopAsync();
            }
            catch(Exception e)
            {
                LoggerUtil.CloudLoggingError("LockheedContingencyController", "Exception while initializing Java Interview Service.\n" + e.Message);
            }
        }

        /// <summary>
        /// Being async void, the caller does not wait: Initialize returns while the interview
        /// service loads on a thread-pool task, and exceptions inside the task body are caught
        /// inside that body.
        /// </summary>
        private async void InitInterviewServiceDesktopAsync()
        {
            await Task.Run(() =>
            {
                try
                {
                    Logger.Instance().Info("Initilize Java Interview Service is Started");
                    PerformanceTracking.Start("InitilizeInterviewService");
                    var interviewServiceDesktop = InterviewServiceManager.GetInterviewServiceInstance();
                    // A null instance takes the failure path; the timer is stopped here as well as
                    // on the success path.
                    if(interviewServiceDesktop == null)
                    {
                        PerformanceTracking.Stop("InitilizeInterviewService");
                        LoggerUtil.CloudLoggingError("LockheedContingencyController", "Initilize Java Interview Service is Failed");
                    }
                    else
                    {
                        long initializeJavaInterviewServiceTimeTaken = PerformanceTracking.Stop("InitilizeInterviewService");
                        ContingencyController.SendMetrics(new InitializeJavaInterviewService()
                        {
                            InitializeTime = initializeJavaInterviewServiceTimeTaken.ToString()
                        }, true);
                        PerformanceTracking.Start("PreLoadFuegoTopic");
                        // Preloads a topic by calling into Java with an empty JSON object; the
                        // returned JSON is discarded and only the elapsed time is reported.
                        interviewServiceDesktop.getJSONFromJava("irsw2", "initTopic", "{}");
                        long preLoadFuegoTopicTimeTaken = PerformanceTracking.Stop("PreLoadFuegoTopic");
                        ContingencyController.SendMetrics(new PreLoadFuegoTopic()
                        {
                            LoadTimeInMilliseconds = preLoadFuegoTopicTimeTaken.ToString()
                        }, true);
                    }                    
                    Logger.Instance().Info("Initilize Java Interview Service is Completed");
                }
                catch (Exception ex)
                {
                    // Both timers are stopped because the exception may come from either the
                    // initialization phase or the preload phase.
                    PerformanceTracking.Stop("InitilizeInterviewService");
                    PerformanceTracking.Stop("PreLoadFuegoTopic");
                    LoggerUtil.CloudLoggingError("LockheedContingencyController", "InitInterviewServiceDesktopAsync - Exception while initialization of Java Interview Service Completed.\n" + ex.Message);
                }
            });
        }

        /// <summary>
        /// A handler exception propagates to the caller, and Save, Shutdown and SwitchModeHandler
        /// each catch it.
        /// </summary>
        private void RaiseSaveEvent(EventArgs args)
        {
            if(SaveEvent != null)
            {
                SaveEvent(this, args);
            }
        }

        private void RaiseUnloadEvent(EventArgs args)
        {
            if(UnloadEvent != null)
            {
                UnloadEvent(this, args);
            }
        }

        /// <summary>
        /// Acts only on a switch to Exit mode, running save subscribers before unload subscribers;
        /// other args or modes do nothing, and the method returns null in every case.
        /// </summary>
        private object SwitchModeHandler(object sender, EventArgs args)
        {
            var switchActiveModeEventArgs = args as SwitchActiveModeEventArgs;

            if(switchActiveModeEventArgs == null)
            {
                return null;
            }

            try
            {
                if(switchActiveModeEventArgs.NewMode == SwitchActiveModeEventArgs.Mode.Exit)
                {
                    RaiseSaveEvent(new EventArgs());
                    RaiseUnloadEvent(new EventArgs());
                }
            }
            catch(Exception ex)
            {
                Logger.Instance().Error("Exception while Unloading Data on Fuego Topic");
                Logger.Instance().Error(ex);
            }

            return null;
        }

        /// <summary>
        /// Runs unload subscribers, then stops the services and removes the async notifier; a throw
        /// at any step skips the remaining steps and returns false. Unlike Exit mode, SaveEvent is
        /// not raised here.
        /// </summary>
        public bool Shutdown()
        {
            Logger.Instance().Info(@"FuegoService.Shutdown");
            bool ok;
            try
            {
                RaiseUnloadEvent(new EventArgs());

                FuegoServicesManager.Instance.Stop();
                ServiceBus.UnregisterAsyncCallNotifier();

                ok = true;
            }
            catch(Exception ex)
            {
                Logger.Instance().Error("Exception while Shutting down");
                Logger.Instance().Error(ex);
                ok = false;
            }

            Logger.Instance().Info("FuegoService.Shutdown: success=" + ok);
            return ok;
        }

        #endregion

        /// <summary>
        /// Throws FuegoServiceOperationException with code 80001 when services are unhealthy, and
        /// rethrows one raised while building the container; any other build failure is logged and
        /// null is returned.
        /// </summary>
        public FrameworkElement PlayTopic(string topicName, Dictionary<string,string> contentContext)
        {
            Logger.Instance().Info(@"FuegoService.PlayTopic topic=" + topicName);

            if(!FuegoServicesManager.Instance.IsServiceHealthGood())
            {
                string message = FuegoServicesManager.Instance.GetServiceHealthStatusMessage();
                Logger.Instance().Error(@"FuegoService.PlayTopic Fuego Services are down");
                Logger.Instance().Error(message);
                throw FuegoServiceOperationException.BuildFuegoServiceOperationException(
                    80001,
                    message,
                    @"FuegoServie",
                    @"PlayTopic",
                    this.GetType().ToString()
                    );
            }

            // Each context value falls back to "" when the dictionary is null, empty or lacks the
            // key. For example, {"resume":"true"} sets Resume to "true" and Direction, FromTopic
            // and CurrentFormUuid to "". Since these fields are static, every call overwrites the
            // previous topic's values.
            WebPlayerContainerVM.Resume = contentContext != null && contentContext.Count > 0 && contentContext.ContainsKey("resume") ? contentContext["resume"] : "";
            WebPlayerContainerVM.Direction = contentContext != null && contentContext.Count > 0 && contentContext.ContainsKey("direction") ? contentContext["direction"] : "";
            WebPlayerContainerVM.FromTopic = contentContext != null && contentContext.Count > 0 && contentContext.ContainsKey("fromTopic") ? contentContext["fromTopic"] : "";
            WebPlayerContainerVM.CurrentFormUuid = contentContext != null && contentContext.Count > 0 && contentContext.ContainsKey("curuuid") ? contentContext["curuuid"] : "";
            // Resolved before the container is built because the version is passed to
            // WebPlayerContainer.Instance.
            WebPlayerContainerVM.CurrentPlayerVersion = GetPlayerVersion(topicName);

            WebPlayerContainer webPlayerContainer = null;
            // The timer key includes the topic name, e.g. Fuego.PlayTopic.irsw2, so timings are
            // tracked per topic.
            PerformanceTracking.Start(FuegoMetricsEvents.FuegoPlayTopic + "." + topicName);
            try
            {                
                PainterUtil.BuildingExternalContent = true; // This must be called before returning the fuego elment to the player which is launching fuego
                webPlayerContainer = WebPlayerContainer.Instance(topicName, WebPlayerContainerVM.CurrentPlayerVersion);
                PerformanceTracking.Stop(FuegoMetricsEvents.FuegoPlayTopic + "." + topicName);
                                
                Logger.Instance().Info(@"FuegoService.PlayTopic created the WebPlayerContainer");
            }
            catch(FuegoServiceOperationException)
            {
                throw;
            }
            catch(Exception ex)
            {
                webPlayerContainer = null;
                Logger.Instance().Error("Exception while while playing topic");
                Logger.Instance().Error(ex);
            }
            finally
            {
                // Reset in finally, so the flag is true only while the container is being built,
                // whatever the outcome.
                PainterUtil.BuildingExternalContent = false;
            }

            return webPlayerContainer;
        }

        /// <summary>
        /// A v1 or v2 debug override wins and is returned with its own casing, so "V1" stays "V1".
        /// Otherwise an invalid experiment yields "v2", and only a valid experiment chooses the
        /// version per topic.
        /// </summary>
        private string GetPlayerVersion(string topicName) {
            var playerV2Experiment = PlayerV2Experiment.Instance;
            // Player Version Can be set using Debug mode. Fetching Player version based on the set value.
        if (playerVersionSetFromDebugMenu.Equals("v1", StringComparison.InvariantCultureIgnoreCase) || playerVersionSetFromDebugMenu.Equals("v2", StringComparison.InvariantCultureIgnoreCase))
            {
                return playerVersionSetFromDebugMenu;
            }
            if(!playerV2Experiment.IsExperimentValid())
            {
                // If Player V2 onboarding is Disabled, Running TOPS-2022 with V2 instead of V1
                return "v2";
            }
            return playerV2Experiment.GetPlayerVersion(topicName);
        }

        /// <summary>
        /// Accepts any string; since only v1 or v2 take effect, passing "default" clears the
        /// override.
        /// </summary>
        public void ChangePlayerVersionFromDebugMenu(string playerVersion) {
            playerVersionSetFromDebugMenu = playerVersion;
        }
        



        /// <summary>
        /// True when every SaveEvent handler ran without throwing, and also when there are no
        /// handlers.
        /// </summary>
        public bool Save()
        {
            bool success = false;
            try
            {
                RaiseSaveEvent(new EventArgs());
                success = true;
            }
            catch(Exception ex)
            {
                Logger.Instance().Error("Exception while Saving Data on Fuego Topic");
                Logger.Instance().Error(ex);
                success = false;
            }
            return success;
        }

        #region Failure Handling

        public void HandleServiceFailures(FuegoServiceOperationException fsoEx)
        {
        }

        #endregion

        /// <summary>
        /// Returns a new empty dictionary; the null after the catch is reached only if that
        /// construction throws.
        /// </summary>
        public Dictionary<string, string> FuegoVersions()
        {
            try
            {
                return new Dictionary<string, string>();
            }
            catch(Exception ex)
            {
                Logger.Instance().Error(ex);
            }

            return null;
        }

        #endregion
        /// <summary>
        /// Queries service health on each read instead of keeping a flag set by Initialize.
        /// </summary>
        public bool IsServiceStarted
        {
            get
            {
                return FuegoServicesManager.Instance.IsServiceHealthGood();
            }
        }
    }

    /// <summary>
    /// Notifier that Initialize registers with the service bus and Shutdown unregisters.
    /// </summary>
    class ServiceBusAsyncCallProcessor : AsyncCallNotifierBase
    {
        /// <summary>
        /// The logging task runs on the pool, and its continuation is bound to the synchronization
        /// context current when this method is called. Queued requests then run there, one after
        /// another, until ExecuteAsyncRequest returns false. FromCurrentSynchronizationContext
        /// throws InvalidOperationException when the calling thread has no context.
        /// </summary>
        public override void notifyAsyncCallAvailable()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                Logger.Instance().Debug("Async call request is placed on Service Bus");
            }).ContinueWith((ant) =>
            {
                while(ServiceBus.ExecuteAsyncRequest())
                {
                    Logger.Instance().Debug("Finished processing an async call on service bus");
                }
            },
                System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Loops while the handler's WaitOne returns false, pumping Windows Forms messages between
        /// checks, then returns the handler's AvailableResponse. The mouse/keyboard filter is added
        /// only for the wait and is removed in finally, even if pumping throws.
        /// </summary>
        public static String WaitForAsyncCallToComplete(AsyncResponseHandler responseHandler)
        {
            String responseStr = null;
            MouseKeyboardFilter mouseKeyboardFilter = new MouseKeyboardFilter();

            try
            {
                // Handle click and key events during Buffering time
                System.Windows.Forms.Application.AddMessageFilter(mouseKeyboardFilter);

                while(!responseHandler.WaitOne())
                {
                    // Don't block the main UI thread waiting for the response. The 
                    // user can expect the application to shutdown beyond the timeout
                    // window if we don't do this. So, we have to free it. We should avoid
                    // as much Debug file dependency as possible while dealing with
                    // asynchronous call to keep logging from bogging the process down.
                    // UI thread can be freed in multiple ways, but we prefer this.
                    System.Windows.Forms.Application.DoEvents();
                }

                responseStr = responseHandler.AvailableResponse;
            }
            finally
            {
                // Handle click and key events during Buffering time
                System.Windows.Forms.Application.RemoveMessageFilter(mouseKeyboardFilter);
            }

            return responseStr;
        }
    }
}
