/*
 * Builds the full set of interview action handlers by constructing each one: business code lookup,
 * connectivity, animation, payment, form navigation, file attach, e-file status, 1099 imports and
 * more. It also registers a cost-basis web-response handler with the web response manager. Release
 * walks the same handlers and releases each, then clears the web response manager's handlers.
 * Construction and Release form a pair, since each handler undoes in its Release what it set up
 * when built.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Button;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Network;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions
{
    public class InterviewGenericHandlers
    {
        /// <summary>
        /// Each field keeps a handler reachable for Release. The handlers do their work through
        /// registrations made in their own constructors, as ExtraHelpGenericButton does with its
        /// button key, so the fields are not otherwise read here.
        /// </summary>
        private BusinessCodeLookup myBizLookup;
        private ConnectivityStep myConnectivityStep;
        private AnimationStep myAnimationStep;
        private JumpToStep myJumpToStep;
        private EINLookupStep myEINLookupStep;
        private DocumentAvailabilityStep myDocumentAvailibilityStep;
        private QuitGenericButton myQuitGenericButton;
        private ShowCSMGenericButton myShowCSMGenericButton;
        private ProgressAnimationStep myProgressAnimationStep;
        private GoToImportSummary myGoToImportSummary;
        private AttachFileGenericButton myAttachFileGenericButton;
        private ExtraHelpGenericButton myExtraHelpGenericButton;
        private DownloadStateGenericButton myDownloadStateGenericButton;
        private GoToFormGenericButton myGoToFormGenericButton;
        private OpenFormGenericButton myOpenFormGenericButton;
        private PaymentStep myPaymentStep;
        private JumpToUrlGenericButton myJumpToUrlGenericButton;
        private SendContentMetricsStep mySendContentMetricsStep;
        private GetEFileStatuStep myGetEFileStatusStep;
        private Import1099OIIStep myImport1099OIIStep;
        private FuegoGenericHandlers myFuegoGenericHandlers;
        private Upload1099NEC myUpload1099NECHandler;
        private GetUUIDData myUUIDHandler;
        private ClubCreditStatus myClubCreditStatus;
        private GetAdvantageBundleStatus myGetAdvantageBundleStatus;

        public InterviewGenericHandlers()
        {
            myBizLookup = new BusinessCodeLookup();
            myConnectivityStep = new ConnectivityStep();
            myAnimationStep = new AnimationStep();
            myEINLookupStep = new EINLookupStep();
            myDocumentAvailibilityStep = new DocumentAvailabilityStep();
            myJumpToStep = new JumpToStep();
            myQuitGenericButton = new QuitGenericButton();
            myShowCSMGenericButton = new ShowCSMGenericButton();
            myProgressAnimationStep = new ProgressAnimationStep();
            myPaymentStep = new PaymentStep();
            myGoToImportSummary = new GoToImportSummary();
            myAttachFileGenericButton = new AttachFileGenericButton();
            myExtraHelpGenericButton = new ExtraHelpGenericButton();
            myDownloadStateGenericButton = new DownloadStateGenericButton();
            myGoToFormGenericButton = new GoToFormGenericButton();
            myOpenFormGenericButton = new OpenFormGenericButton();
            myJumpToUrlGenericButton = new JumpToUrlGenericButton();
            mySendContentMetricsStep = new SendContentMetricsStep();
            myGetEFileStatusStep = new GetEFileStatuStep();
            myImport1099OIIStep = new Import1099OIIStep();
            // FuegoGenericHandlers is itself a container, so its Release in turn releases the
            // FuegoW2ImportStep it holds.
            myFuegoGenericHandlers = new FuegoGenericHandlers();
            myUUIDHandler = new GetUUIDData();
            myUpload1099NECHandler = new Upload1099NEC();    
            myClubCreditStatus = new ClubCreditStatus();  
            myGetAdvantageBundleStatus = new GetAdvantageBundleStatus();

            // Resolve is used here without a null check, unlike the TryResolve calls inside the
            // handlers, so the manager must be resolvable when this constructor runs.
            IWebResponseManager webResponseManager = Ioc.Resolve<IWebResponseManager>();
            IWebResponseHandler costBasisHandler = new CostBasisWebResponseHandler();
            // The handler is keyed by its Name, which for CostBasisWebResponseHandler is
            // "CostBasis".
            webResponseManager.AddHandler(costBasisHandler.Name, costBasisHandler);
        }



        /// <summary>
        /// Each handler's Release undoes its own registration, as ExtraHelpGenericButton removes
        /// its "extrahelp" key. Adding a handler therefore needs a field, a construction line and a
        /// matching Release line here.
        /// </summary>
        public void Release()
        {
            myBizLookup.Release();
            myConnectivityStep.Release();
            myAnimationStep.Release();
            myEINLookupStep.Release();
            myDocumentAvailibilityStep.Release();
            myJumpToStep.Release();
            myQuitGenericButton.Release();
            myShowCSMGenericButton.Release();
            myProgressAnimationStep.Release();
            myPaymentStep.Release();
            myGoToImportSummary.Release();
            myAttachFileGenericButton.Release();
            myExtraHelpGenericButton.Release();
            myDownloadStateGenericButton.Release();
            myGoToFormGenericButton.Release();
            myOpenFormGenericButton.Release();
            myJumpToUrlGenericButton.Release();
            mySendContentMetricsStep.Release();
            myGetEFileStatusStep.Release();
            myImport1099OIIStep.Release();
            myFuegoGenericHandlers.Release();
            myUpload1099NECHandler.Release();  
            myUUIDHandler.Release();
            myClubCreditStatus.Release();   
            myGetAdvantageBundleStatus.Release();

            // ClearHandlers is called on the manager as a whole rather than removing only the
            // "CostBasis" entry added in the constructor.
            Ioc.Resolve<IWebResponseManager>().ClearHandlers();
        }
    }
}
