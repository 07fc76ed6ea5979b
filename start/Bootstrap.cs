/*
 * Start is guarded by a flag so that it runs once. It times itself with PerformanceTracking,
 * points the ConfigFolder macro at applicationFolder\Config, reads MetaConfig.xml into the
 * configuration manager, loads the automation script and then registers the services in Ioc. Only
 * after that does it subscribe command handlers on the service, use-case and delivery mediators.
 * Several of those handlers resolve services from Ioc, and the dialog and alert handlers use the
 * static Automation driver, so both must exist before any prompt is published. Dialogs and alerts
 * go to the automation script first and are shown to the user only when the script gives no
 * answer.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Community;
using Intuit.Dalvevik.Wte.Service.Notification;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions;
using Intuit.Dalvevik.Wte.Service.Interview.GenericActions.Step;
using Intuit.Dalvevik.Wte.Service.CloudStore;
using Intuit.Dalvevik.Wte.Service.BINLookup;
using Intuit.Dalvevik.Wte.Service.Activation;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.Delivery;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Experimentation;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.Print;
using Intuit.Dalvevik.Wte.Service.ProcessStart;
using Intuit.Dalvevik.Wte.Service.ProductConfiguration;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Jalrato.Esd.WinClient.Api.Updates;

namespace Intuit.Dalvevik.Start
{
    /// <summary>
    /// What the program does before its window opens: logging, configuration, the services in
    /// Ioc and the handlers of the commands that the parts publish for the shell to act on.
    /// Nothing here needs WPF.
    /// </summary>
    public static class Bootstrap
    {
        /// <summary>
        /// The key under which Start's elapsed time is measured; Stop with the same key returns the
        /// milliseconds that are logged at the end.
        /// </summary>
        public const string StartupTrackingId = "Intuit.Dalvevik.Start.Startup";

        /// <summary>
        /// It is set before any work is done, so a later call returns at once even if an earlier
        /// Start threw partway through.
        /// </summary>
        private static bool sStarted;

        /// <summary>
        /// The generic step handlers the start creates; each adds itself to IGenericActions.
        /// </summary>
        private static object[] sGenericSteps;

        /// <summary>
        /// Answers dialogs and alerts from a script when one is configured; else they are shown.
        /// </summary>
        public static AutomationDriver Automation { get; private set; }

        /// <summary>
        /// Sets the product going from the settings files in the Config folder of applicationFolder.
        /// Runs once; later calls return at once.
        /// </summary>
        public static void Start(string applicationFolder)
        {
            if (sStarted)
            {
                return;
            }

            sStarted = true;
            // Timing starts here and stops on the last line of Start, so the logged time covers
            // the configuration reading, RegisterServices and every subscription.
            PerformanceTracking.Start(StartupTrackingId);
            Logger.Instance().Info("Starting from " + applicationFolder);

            string configFolder = Path.Combine(applicationFolder, "Config");
            // Other configured paths can then use the ConfigFolder macro; File.ReadAllText throws
            // if MetaConfig.xml is missing.
            PathFinder.AddMacroDefinition("ConfigFolder", configFolder);
            BaseConfigurationManager.MetaConfiguration = File.ReadAllText(Path.Combine(configFolder, "MetaConfig.xml"));

            // Created before any prompt handler is subscribed, because OnDialogPrompt and
            // OnAlertPrompt call Automation without checking it for null.
            Automation = new AutomationDriver();
            Automation.LoadScriptFromConfig("WntaConfiguration", "Intuit.Dalvevik.Start.AutomationScript");

            // Registration comes before the subscriptions because handlers such as OnGenericStep
            // and the service lookups below resolve from Ioc.
            RegisterServices(applicationFolder);
            // The same two handlers serve both mediators, each mediator with its own pair of
            // command names.
            SubscribeCommands(ServiceMediator.CommandMediator, ServiceCommands.DialogPrompt, ServiceCommands.AlertPrompt);
            SubscribeCommands(UseCaseMeditor.CommandMediator, Wte.UseCase.Commands.DialogPrompt, Wte.UseCase.Commands.AlertPrompt);
            // The debug alert is handled exactly like an ordinary alert.
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.DebugAlertPrompt, OnAlertPrompt);
            ServiceMediator.CommandMediator.Subscribe(GenericStepConst.GenericStepNotification, OnGenericStep);
            // These lookup commands return the registered instance from Ioc as the command's
            // result, so other parts can get a service through the mediator.
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", (sender, args) => Ioc.TryResolve<ITaxDataModelService>());
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementService", (sender, args) => Ioc.TryResolve<IEntitlementService>());
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementServiceGetMapValue", EntitlementService.GetMapValue);
            // This handler and the update dialog handler are subscribed on DeliveryMediator, not
            // on ServiceMediator.
            DeliveryMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Service.Delivery.DownloadXMLFile", FAXmlHandler.DownloadXmlFile);
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Service.Delivery.IDeliveryServiceInstance", (sender, args) => Ioc.TryResolve<IDeliveryService>());
            DeliveryMediator.CommandMediator.Subscribe(DeliveryCommands.UpdateDialogPrompt, OnUpdateDialog);

            Logger.Instance().Info("Started in " + PerformanceTracking.Stop(StartupTrackingId) + " ms");
        }

        /// <summary>
        /// The order matters in places: some services are started right after registration
        /// (experiments, BIN lookup, alerts, metrics), and the problem reporter is initialised
        /// before it is registered.
        /// </summary>
        private static void RegisterServices(string applicationFolder)
        {
            Ioc.Register<ILogger>(Logger.Instance());
            Ioc.Register<IProcessStart>(ProcessStart.Instance);
            Ioc.Register<Intuit.Dalvevik.Map.Interface.IApplicationSessionAttribute>(Intuit.Dalvevik.Map.Config.ApplicationSessionAttribute.Instance);
            Ioc.Register<IWebResponse>(new WebResponse());
            Ioc.Register<IWebResponseManager>(new WebResponseManager());
            // The navigation master registers the interview; its outline runs over the engine's.
            NavigationMaster navigation = NavigationMaster.Instance;
            IOutline outline = navigation.CurrentOutline;
            Ioc.Register<IOutline>(outline);
            Ioc.Register<InterviewPresenter>(new InterviewPresenter(navigation.CurrentInterview));
            Ioc.Register<IEntryPointRepository>(new EntryPointRepository());
            Ioc.Register<IOutlineBuilder>(new OutlineBuilder());
            Ioc.Register<KeywordSearchPresenter>(new KeywordSearchPresenter(outline));
            Ioc.Register<IGenericActions>(new GenericActions());
            // The interview's generic step and button handlers (with the cost-basis web response handler).
            sGenericSteps = new object[] { new InterviewGenericHandlers(), new AmazonRefundBonusAllocateStep() };
            Ioc.Register<IEasyStepDebugTrace>(new EasyStepDebugTrace());
            Ioc.Register<IEntitlementService>(EntitlementService.Instance);
            Ioc.Register<IProductConfigurationService>(ProductConfigurationService.Instance);
            Ioc.Register<IExperimentService>(ExperimentService.Instance);
            ExperimentService.Instance.Initialize();
            Ioc.Register(FilingService.Instance);
            Ioc.Register<IFeedbackService>(FeedbackService.Instance);
            Ioc.Register<ITaxDataModelService>(IntuitTaxInterop.TaxDataModel.Instance());
            Ioc.Register<IStatesInterop>(new IntuitTaxInterop.States());
            Ioc.Register<IEasyStepInterop>(IntuitTaxInterop.EasyStep.Instance());
            // One Filing instance serves four interfaces, so all four resolve to the same object.
            IntuitTaxInterop.Filing filing = IntuitTaxInterop.Filing.Instance();
            Ioc.Register<IElectronicFilingInterop>(filing);
            Ioc.Register<IFilingStatusInterop>(filing);
            Ioc.Register<IReviewInterop>(filing);
            Ioc.Register<IFilingPrintInterop>(filing);
            // The tax data model singleton is registered again as ITaxDocument; the cast throws
            // InvalidCastException if it does not implement that interface.
            Ioc.Register<ITaxDocument>((ITaxDocument)IntuitTaxInterop.TaxDataModel.Instance());
            Ioc.Register<IImportInterop>(IntuitTaxInterop.ImportInterop.Instance());
            Ioc.Register<IImportService>(ImportService.Instance);
            Ioc.Register<IPdfPrintService>((IPdfPrintService)IntuitTaxInterop.Print.Instance());
            Ioc.Register<IPrintManager>(PrintManager.Instance);
            Ioc.Register<ITaxReturnDataStore>(new TaxReturnDataStoreService());
            Ioc.Register<ITaxReturnSync>(new TaxReturnSyncService());
            Ioc.Register<IAuthentication>(AuthenticationService.Instance);
            Ioc.Register<ICloudStoreService>(new CloudStoreService());
            Ioc.Register<IEntitlementPurchase>(new EntitlementPurchase());
            Ioc.Register<ITokenizeCreditCard>(new TokenizeCreditCard());
            Ioc.Register<IBINLookupService>(BINLookupService.Instance);
            BINLookupService.Instance.Start();
            Ioc.Register<IProductActivationService>(ProductActivationService.Instance);
            Ioc.Register<IRefundTransferService>(RefundTransferService.Instance);
            Ioc.Register<ITaxReturnService>(TaxReturnService.Instance);
            Ioc.Register<ITransferReturnService>(TransferReturnService.Instance);
            Ioc.Register<IFieldChangeNotifications>(new FieldChangeNotifications());
            Ioc.Register<IHelp>(new TaxHelp());
            Ioc.Register<IExtraHelp>(new ExtraHelpService());
            Ioc.Register<IAmazonRefundBonusService>(new AmazonRefundBonusService());
            Ioc.Register<IAlertService>(AlertService.Instance);
            AlertService.Instance.Startup();
            Ioc.Register<INotificationService>(NotificationService.Instance);
            ProblemReporterService.Instance.Initalize();
            Ioc.Register<IProblemReporterService>(ProblemReporterService.Instance);
            // Only the delivery service gets the application folder.
            Ioc.Register<IDeliveryService>(new DeliveryService(applicationFolder));
            UrlParameters.Initialize();
            MetricsEventService.Instance.Start();
        }

        /// <summary>
        /// Subscribes OnDialogPrompt and OnAlertPrompt under the given command names on one
        /// mediator.
        /// </summary>
        private static void SubscribeCommands(ICommandMediator mediator, string dialogPrompt, string alertPrompt)
        {
            mediator.Subscribe(dialogPrompt, OnDialogPrompt);
            mediator.Subscribe(alertPrompt, OnAlertPrompt);
        }

        /// <summary>
        /// The interview engine asks for a generic step: the registered handler of its action runs.
        /// </summary>
        private static object OnGenericStep(object sender, EventArgs args)
        {
            GenericStepEventArgs step = args as GenericStepEventArgs;
            // Args that are not GenericStepEventArgs give null; otherwise the step's action and
            // key/value pairs go to the registered IGenericActions, whose result is returned.
            return step == null ? null : Ioc.Resolve<IGenericActions>().ExecuteStepAction(step.Action, step.KeyValuePairs);
        }

        /// <summary>
        /// The sender is the dialog to show; its outcome is the command's result.
        /// </summary>
        private static object OnDialogPrompt(object sender, EventArgs args)
        {
            // The dialog travels as the sender, not in the args, so a sender that is not an
            // IDialogPrompt gives null.
            IDialogPrompt dialog = sender as IDialogPrompt;
            if (dialog == null)
            {
                return null;
            }

            // A non-null answer from the script wins, and the dialog is then never shown; only a
            // null answer opens the modal dialog.
            return Automation.DoDialog(dialog) ?? dialog.ShowModal();
        }

        /// <summary>
        /// The delivery service's update check: the update dialog checks for the program's updates,
        /// downloads them and shows what it got; its outcome is the command's result.
        /// </summary>
        private static object OnUpdateDialog(object sender, EventArgs args)
        {
            // Direct casts: a sender that is not a DeliveryService, or args that are not
            // DeliveryEventArgs, throw InvalidCastException.
            DeliveryService service = (DeliveryService)sender;
            DeliveryEventArgs delivery = (DeliveryEventArgs)args;
            // The dialog is stored on the args, so the publisher of the command can still reach it
            // once the handler returns.
            delivery.updateDialog = new UpdateDialog(service.DialogData);
            return delivery.updateDialog.CheckForUpdates(delivery.Parent, service.CreateUpdateRetriever());
        }

        /// <summary>
        /// Shows the alert as a message box and hands back the args with the chosen button in Result.
        /// </summary>
        private static object OnAlertPrompt(object sender, EventArgs args)
        {
            AlertEventArgs alert = args as AlertEventArgs;
            if (alert == null)
            {
                return null;
            }

            // When DoAlert returns true the script has answered the alert and no message box is
            // shown; Result is then left as the script set it.
            if (!Automation.DoAlert(alert))
            {
                // An alert without a Parent gets an unowned message box; with a Parent, the box is
                // owned by that window.
                alert.Result = alert.Parent == null
                    ? MessageBox.Show(alert.Prompt, alert.Caption, alert.Buttons, alert.Icon, alert.DefaultButton)
                    : MessageBox.Show(alert.Parent, alert.Prompt, alert.Caption, alert.Buttons, alert.Icon, alert.DefaultButton);
            }

            // The args themselves are returned, not the DialogResult, so callers read the choice
            // from Result.
            return alert;
        }
    }
}
