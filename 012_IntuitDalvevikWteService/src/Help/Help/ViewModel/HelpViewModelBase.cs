/*
 * Implements the shared view model behind the help viewer, which shows a model's FlowDocument
 * inside a navigation Frame. At construction, and again each time NavigateTo loads a new document,
 * the view model attaches Hyperlink_RequestNavigate to that document. Link clicks bubbling up from
 * the content are then dispatched by the link's Tag: they open a browser, load another help
 * document, open a tax form, or jump to an interview bookmark. Commands for print, back/forward
 * history and feedback are created on first access and cached. Alerts and navigation requests are
 * sent through the mediators instead of calling other services directly.
 */
namespace Intuit.Dalvevik.Wte.Service.Help.Help.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Printing;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Xps;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Base.Config;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.Mediator;
    using Intuit.Dalvevik.Map.UI;
    using Intuit.Dalvevik.Map.ViewModel;
    using Intuit.Dalvevik.Wte.Service.Analytics;
    using Intuit.Dalvevik.Wte.Service.Analytics.Help;
    using Intuit.Dalvevik.Wte.Service.Entitlement;
    using Intuit.Dalvevik.Wte.Service.Forms;
    using Intuit.Dalvevik.Wte.Service.Help.Help.Model;
    using Intuit.Dalvevik.Wte.Service.Interview;
    using Intuit.Dalvevik.Wte.Service.Outline;
    using Intuit.Dalvevik.Wte.Service.Reporter;
    using Intuit.Dalvevik.Wte.UseCase;
    using System.Collections.Specialized;
    using System.Net;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Navigation;
    using Intuit.Dalvevik.Wte.Kernel;
    using Intuit.Dalvevik.Wte.Kernel.Config;
    using System.IO;
    using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
    using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

    public abstract class HelpViewModelBase : ViewModelBase
    {
        /// <summary>
        /// These strings are matched against the part of a Hyperlink's Tag before any '^' to choose
        /// how Hyperlink_RequestNavigate handles the click.
        /// </summary>
        public const string Hyperlink_Type_JumpToURL = "HyperToURL";
        public const string Hyperlink_Type_JumpToHyperHelp = "HyperToHelp";
        public const string Hyperlink_Type_JumpToTaxHelp = "HyperToTaxHelp";
        public const string Hyperlink_Type_JumpToGovtHelp = "HyperToGovtHelp";
        public const string Hyperlink_Type_JumpToForm = "HyperToForm";
        public const string Hyperlink_Type_JumpToProgramHelp = "HyperToProgramHelp";
        /// <summary>
        /// These two tokens are placeholders inside the configured program-help URL template. They
        /// are replaced when a program-help link is followed.
        /// </summary>
        private const string NoScreenId = "NoScreenId";
        private const string NoCurrentTopic = "NoCurrentTopic";
        public const string Hyperlink_Type_JumpToEntryPoint = "HyperToEntryPoint";
        /// <summary>
        /// Query-string keys read from entry-point links. They are lower case because the whole
        /// query string is lower-cased before parsing.
        /// </summary>
        private const string JumpToEntryPoint_Type = "type";
        private const string JumpToEntryPoint_InterviewTopic = "interviewtopic";
        private System.Windows.Controls.Frame HelpFrame_;
        private Intuit.Dalvevik.Wte.Service.Help.Help.Model.HelpModel model;
        private RelayCommand myPrintCommand_;
        private static string NoPrintersErrorMessage = "Unable to access printer driver. Use the Control Panel to install a printer.";        
        private static string InvalidFontErrorMessage = "We are unable to print the help content. Please contact technical support for assistance.";
        private static string CannotPrintMessage = "We are unable to print the help content. Please make sure that your installed printer is working fine.";
        
        private static string CannotPrintXpsMessage = "We are unable to print the help content. Please make sure that your XPS print driver is up to date.";
        
        

        /// <summary>
        /// Gets HelpFrame
        /// </summary>
        public System.Windows.Controls.Frame HelpFrame
        {
            get { return HelpFrame_; }
        }

        /// <summary>
        /// Gets Model
        /// </summary>
        public HelpModel Model
        {
            get { return model; }
        }

        /// <summary>
        /// Creates instance of HelpViewModelBase
        /// </summary>
        /// <param name="HelpFrame">view</param>
        /// <param name="helpModel">model</param>
        public HelpViewModelBase(System.Windows.Controls.Frame HelpFrame, HelpModel helpModel)
        {
            HelpFrame_ = HelpFrame;
            model = helpModel;
            HelpFrame_.NavigationFailed += new System.Windows.Navigation.NavigationFailedEventHandler(HelpFrame_NavigationFailed);
            //Bind Hyperlink event handlers..
            model.Document.AddHandler(Hyperlink.RequestNavigateEvent, new RequestNavigateEventHandler(Hyperlink_RequestNavigate));
            HelpFrame_.Navigate(FlowDocumentAsScrollViewer(model.Document));
        }

        private void HelpFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
        }

        /// <summary>
        /// Gets Print
        /// </summary>
        public ICommand Print
        {
            get
            {
                // The command is created once and cached, so every binding shares one instance.
                // Its CanExecute reads the model's current document each time it is queried.
                if (myPrintCommand_ == null)
                {
                    myPrintCommand_ = new RelayCommand(
                        () => this.ExecutePrint(),
                        () => this.CanExecutePrint);
                }
                return myPrintCommand_;
            }
        }

        private bool CanExecutePrint
        {
            get
            {
                if (this.Model.Document != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Printing works on a copy because pagination changes PagePadding, ColumnWidth and page
        /// size. Doing that on the live document would alter what the viewer shows. The copy is
        /// made by saving the whole content range as XAML into a memory stream and loading it back
        /// into an empty FlowDocument.
        /// </summary>
        private void ExecutePrint()
        {
            if (HasPrinters())
            {
                FlowDocument document = this.Model.Document;
                if (document != null)
                {
                    MemoryStream flowDocumentStream = new MemoryStream();
                    TextRange range = new TextRange(document.ContentStart, document.ContentEnd);
                    range.Save(flowDocumentStream, DataFormats.Xaml);
                    // The stream must be rewound after saving, otherwise Load would start reading
                    // at its end and load nothing.
                    flowDocumentStream.Position = 0;

                    //this copy is needed because we are going to alter this flow document to print it on multiple pages
                    FlowDocument copyFlowDoc = new FlowDocument();
                    TextRange copyFlowDocRange = new TextRange(copyFlowDoc.ContentStart, copyFlowDoc.ContentEnd);
                    copyFlowDocRange.Load(flowDocumentStream, DataFormats.Xaml);

                    PrintDocumentImageableArea imageArea = null;
                    XpsDocumentWriter xpsdw = null;

                    try
                    {
                        // This call shows the system print dialog. If the user cancels, the writer
                        // and imageArea are left null, so the check below skips printing without
                        // any alert.
                        xpsdw = PrintQueue.CreateXpsDocumentWriter(ref imageArea);
                    }
                    catch (PrintQueueException ex)
                    {
                        string logMsg = "HelpViewModelBase.ExecutePrint(): Help Print aborted due to System.Printing.PrintQueueException.\n" +
                        "\tThis can occur when the user is running an older XPS Print Driver.\n" +
                        "\tThis issue shouldn't occur if the user has installed the XPS Essentials Pack because it contains a new version of the XPS Print Driver.\n" +
                        "\tSee the exception details below...";
                        Logger.Instance().Error(logMsg, ex);

                        AlertEventArgs alertEventArgs = new AlertEventArgs(CannotPrintXpsMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        UseCaseMeditor.CommandMediator.Publish(UseCase.Commands.AlertPrompt, null, alertEventArgs);
                    }

                    if (xpsdw != null && imageArea != null)
                    {
                        // The printable page takes the full media size. The padding set below
                        // keeps content inside the printer's imageable area.
                        DocumentPaginator paginator = ((IDocumentPaginatorSource)copyFlowDoc).DocumentPaginator;
                        if (paginator != null)
                        {
                            paginator.PageSize = new System.Windows.Size(imageArea.MediaSizeWidth, imageArea.MediaSizeHeight);
                        }

                        // Each side uses the larger of the printer's unprintable margin and 72
                        // device-independent units (0.75 inch). Example: a media width of 816,
                        // OriginWidth 48 and ExtentWidth 720 give a right margin of 816 − (48 +
                        // 720) = 48, so the right padding becomes max(48, 72) = 72.
                        Thickness pagePadding = new Thickness(72.0);
                        copyFlowDoc.PagePadding = new Thickness(
                                     Math.Max(imageArea.OriginWidth, pagePadding.Left),
                                     Math.Max(imageArea.OriginHeight, pagePadding.Top),
                                     Math.Max(imageArea.MediaSizeWidth -
                                     (imageArea.OriginWidth + imageArea.ExtentWidth), pagePadding.Right),
                                     Math.Max(imageArea.MediaSizeHeight -
                                     (imageArea.OriginHeight + imageArea.ExtentHeight), pagePadding.Bottom));
                        // An infinite column width makes the paginated copy flow as a single
                        // column across the page, instead of the multiple columns a FlowDocument
                        // otherwise lays out.
                        copyFlowDoc.ColumnWidth = double.PositiveInfinity;

                        // The specific printing exceptions are caught before the general one so
                        // each gets its own log text and alert. Every failure ends with a
                        // published alert rather than an exception reaching the command.
                        try
                        {
                            xpsdw.Write(paginator);
                        }
                        catch (PrintSystemException ex)
                        {
                            Logger.Instance().Error("HelpViewModelBase.ExecutePrint(): Help Print Aborted due to System.Printing.PrintSystemException. Exception Details..", ex);
                            AlertEventArgs alertEventArgs = new AlertEventArgs(CannotPrintMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            UseCaseMeditor.CommandMediator.Publish(UseCase.Commands.AlertPrompt, null, alertEventArgs);
                        }
                        catch (ArgumentException ex)
                        {
                            string msg = "HelpViewModelBase.ExecutePrint(): Help Print Aborted due to System.ArgumentException.\n" +
                            "\tThis occurs when the registry key HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Fonts has some invalid characters like <, > etc.\n" +
                            "\tSee the Exception details below....";
                            Logger.Instance().Error(msg, ex);
                            AlertEventArgs alertEventArgs = new AlertEventArgs(InvalidFontErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            UseCaseMeditor.CommandMediator.Publish(UseCase.Commands.AlertPrompt, null, alertEventArgs);
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance().Error("HelpViewModelBase.ExecutePrint(): Help Print Aborted due to System.Exception. Exception Details..", ex);
                            AlertEventArgs alertEventArgs = new AlertEventArgs(CannotPrintMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            UseCaseMeditor.CommandMediator.Publish(UseCase.Commands.AlertPrompt, null, alertEventArgs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false and publishes an alert when the printer list is empty or cannot be read. A
        /// Win32Exception from the query is logged and leaves the list null, so it counts as "no
        /// printers".
        /// </summary>
        protected static bool HasPrinters()
        {
            bool printersFound = true;

            System.Drawing.Printing.PrinterSettings.StringCollection listPrinters = null;

            try
            {
                listPrinters = System.Drawing.Printing.PrinterSettings.InstalledPrinters;
            }
            catch (System.ComponentModel.Win32Exception eee)
            {
                Logger.Instance().Error("Exception thrown by PrinterSettings.InstalledPrinters ..", eee);
            }

            if (listPrinters == null || listPrinters.Count <= 0)
            {
                AlertEventArgs alertEventArgs = new AlertEventArgs(NoPrintersErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                UseCaseMeditor.CommandMediator.Publish(UseCase.Commands.AlertPrompt, null, alertEventArgs);
                printersFound = false;
            }

            return printersFound;
        }

        private RelayCommand<string> backForwardNavigate;

        /// <summary>
        ///  Gets Command to go back or forward in help history.
        /// </summary>
        public ICommand BackForwardNavigate
        {
            get
            {
                if (backForwardNavigate == null)
                {
                    backForwardNavigate = new RelayCommand<string>(
                        (o) => ExecuteBackForwardNavigate(o));
                }

                return backForwardNavigate;
            }
        }

        /// <summary>
        /// Only the exact string "true" asks to go forward. Any other parameter, or "true" when
        /// there is no forward history, falls through to going back when back history exists, and
        /// otherwise does nothing.
        /// </summary>
        private void ExecuteBackForwardNavigate(string forward)
        {
            if (forward == "true" && HelpFrame.NavigationService.CanGoForward)
            {
                HelpFrame.NavigationService.GoForward();
            }
            else
            {
                if (HelpFrame.NavigationService.CanGoBack)
                {
                    HelpFrame.NavigationService.GoBack();
                }
            }
        }

        private RelayCommand myFeedbackCommand_;

        /// <summary>
        /// Gets Command for Feedback
        /// </summary>
        public ICommand Feedback
        {
            get
            {
                if (myFeedbackCommand_ == null)
                {
                    myFeedbackCommand_ = new RelayCommand(
                        () => ExecuteFeedback());
                }

                return myFeedbackCommand_;
            }
        }
        /// <summary>
        /// Publishes a feedback request tagged with the Help start context. This view model passes
        /// itself as the sender.
        /// </summary>
        private void ExecuteFeedback()
        {
            FeedbackEventArgs args = new FeedbackEventArgs(FeedbackStartContext.Help);

            UseCaseMeditor.CommandMediator.Publish(
                UseCase.Commands.Feedback,
                this,
                args);
        }

        /// <summary>
        /// Navigates to the flow document specified by help type and screenid
        /// </summary>
        /// <param name="help">help type</param>
        /// <param name="screenId">screen id</param>
        public void NavigateTo(HelpType help, string screenId)
        {
            this.Model.Document = this.Model.GetFlowDocument(help.ToString(), screenId, null);
            //bind Hyperlink event handlers
            this.Model.Document.AddHandler(Hyperlink.RequestNavigateEvent, new RequestNavigateEventHandler(Hyperlink_RequestNavigate)); 
            HelpFrame.Navigate(FlowDocumentAsScrollViewer(this.Model.Document));           
        }

        private void ExecuteNavigateTo(string navTo)
        {
            string[] args = navTo.Split(':');
            if (args.Length > 1)
            {
                FlowDocument flowDocument = this.Model.GetFlowDocument(args[0], args[1],null);
                HelpFrame.Navigate(FlowDocumentAsScrollViewer(flowDocument));
            }
        }

        private RelayCommand<string> myGotoURLCommand_;

        /// <summary>
        /// Gets GotoURL
        /// </summary>
        public ICommand GotoURL
        {
            get
            {
                if (myGotoURLCommand_ == null)
                {
                    myGotoURLCommand_ = new RelayCommand<string>(
                        (o) => ExecuteGotoURL(o));
                }
                return myGotoURLCommand_;
            }
        }

        private void ExecuteGotoURL(string command)
        {
        }    

        /// <summary>
        /// Hyperlink clicked event dispatcher
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Tag format is "Type" or "Type^param". For example, "HyperToTaxHelp^W2" gives the
            // type HyperToTaxHelp and the param "W2". Only the first two '^'-separated parts are
            // used.
            Hyperlink hyperlink = e.Source as Hyperlink;
            if (hyperlink == null)
            {
                Logger.Instance().Error("HelpViewModelBase.Hyperlink_RequestNavigate - Hyperlink was null");
                return;
            }
            string param = "";
            string type = hyperlink.Tag as string;
            if (string.IsNullOrEmpty(type) == false && type.Contains("^"))
            {
                string[] typeNPara = type.Split('^');
                type = typeNPara[0];
                param = typeNPara[1];
            }
            switch (type)
            {
                // Opens the link's URL in the browser and publishes a JumpToUrlRequested event
                // marked as user requested. It also posts an asynchronous metrics event that
                // records the URL with the Interview mode.
                case Hyperlink_Type_JumpToURL:                    
                    Uri uri = hyperlink.NavigateUri;                    
                    JumpToUrl.StartBrowserAtUrl(uri.OriginalString);
                    ServiceMediator.EventMediator.Publish(ServiceEvents.JumpToUrlRequested, this,
                        new Kernel.JumpToUrlEventArgs(JumpToUrlReqOrigin.UserRequested, uri.OriginalString));

                    ExternalHelp externalHelp = new ExternalHelp();
                    externalHelp.Mode = ProductMode.Interview.ToString();
                    externalHelp.URL = hyperlink.NavigateUri.ToString();
                    Kernel.ServiceMediator.EventMediator.AsyncPublish(ConfigMapConst.ImprovedMetricsEvent, null, new ImprovedMetricsAggregatorEventArgs(externalHelp));

                    break;
                case Hyperlink_Type_JumpToHyperHelp:
                    NavigateTo(HelpType.HyperHelp, param);
                    break;
                case Hyperlink_Type_JumpToTaxHelp:
                    NavigateTo(HelpType.TaxHelp, param);
                    break;
                case Hyperlink_Type_JumpToGovtHelp:
                    NavigateTo(HelpType.GovInst, param);
                    break;
                case Hyperlink_Type_JumpToProgramHelp:
                    // The URL template comes from configuration and is HTML-decoded. When a param
                    // is present it is escaped and lower-cased, so "My Screen" becomes
                    // "my%20screen"; it then replaces the NoScreenId token, and NoCurrentTopic is
                    // removed. With an empty param the template is opened unchanged.
                    string urlNameProgramHelp = "OnLine.EasyStepProgramHelp"; 
                    string urlProgramHelp = System.Net.WebUtility.HtmlDecode(ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, urlNameProgramHelp, string.Empty));
                    if (!string.IsNullOrEmpty(param))
                    {
                        param = Uri.EscapeDataString(param).ToLower();
                        urlProgramHelp = urlProgramHelp.Replace(NoScreenId, param);
                        urlProgramHelp = urlProgramHelp.Replace(NoCurrentTopic, "");
                    }
                    
                    JumpToUrl.StartBrowserAtUrl(urlProgramHelp);
                    break;
                case Hyperlink_Type_JumpToForm:

                    // The param is "dataview_field", split at the last '_'. Worked example:
                    // "Dv[3]_Fld[2]" gives dataview "Dv[3]" and field "Fld[2]". The item number
                    // becomes "3", the element index "2" and the field "Fld". A '[' at position 0,
                    // or no brackets at all, leaves the item and element indexes at "0".
                    int iDot = param.LastIndexOf('_');
                    string Dataview = param.Substring(0, iDot);
                    string field = param.Substring(iDot + 1);
                    string Itmno = "0";

                    int FormsetIndex = Dataview.IndexOf('[');
                    int FormsetIndex1 = Dataview.IndexOf(']');

                    if (FormsetIndex > 0)
                    {
                        Itmno = Dataview.Remove(0, FormsetIndex + 1);
                        FormsetIndex1 = Itmno.IndexOf(']');
                        if (FormsetIndex1 > 0)
                        {
                            Itmno = Itmno.Remove(FormsetIndex1, Itmno.Length - FormsetIndex1);
                        }
                    }

                    string elementIndex = "0";
                    int fieldIndex = field.IndexOf('[');

                    if (fieldIndex > 0)
                    {
                        elementIndex = field.Substring(fieldIndex + 1, field.Length - fieldIndex - 2);
                        field = field.Substring(0, fieldIndex);
                    }

                    TaxDataItem taxDataItem = TaxDataService.Instance.GetDataSourceInfo(Dataview, field, Itmno,elementIndex,false,false);

                    Intuit.Dalvevik.Wte.Service.Forms.FormsDisplayEventArgs args = new Intuit.Dalvevik.Wte.Service.Forms.FormsDisplayEventArgs();

                    // A form address starting with "Template" refers to a form template, and the
                    // address is passed with that prefix removed. Any other address is treated as
                    // a specific form copy. Exactly one of the two addresses is set.
                    if (taxDataItem.FormAddress != null && taxDataItem.FormAddress.StartsWith("Template"))
                    {
                        args.FormTemplateAddress = taxDataItem.FormAddress.Replace("Template", "");
                        args.FormCopyAddress = null;
                    }

                    else
                    {
                        args.FormTemplateAddress = null;
                        args.FormCopyAddress = taxDataItem.FormAddress;
                    }

                    // The element index is passed only when it is greater than zero, so "0" leaves
                    // the event args at their default.
                    if(!string.IsNullOrEmpty(elementIndex) && Convert.ToInt16(elementIndex) > 0)
                        args.ElementIndex = Convert.ToInt16(elementIndex);

                    args.FieldIndex = taxDataItem.FieldIndex;

                    args.DisplayName = taxDataItem.FormName;

                    UseCaseMeditor.EventMediator.AsyncPublish("Intuit.Dalvevik.Wte.UseCase.Commands.ShowFormAsync", this, args);
                    break;

                    case Hyperlink_Type_JumpToEntryPoint:

                    // Everything from the first '?' onward (or the whole param when there is no
                    // '?') is lower-cased and HTML-decoded, so "&amp;" separators split correctly
                    // below. The keys are compared in lower case.
                    string paramString = WebUtility.HtmlDecode(param.Substring(Math.Max(0, param.IndexOf('?'))).ToLower()); // strip prefix URI
                    NameValueCollection entryPointQueryString = new NameValueCollection();

                    // Split the URI into name-value pairs.
                    string[] urlPairs = paramString.Split('&');
                    // Pairs without '=' are skipped. For a value containing several '=' signs,
                    // only the text between the first and second '=' is kept. Names are trimmed of
                    // '?' and spaces, so the leading "?type" is stored as "type".
                    for (int i = 0; i < urlPairs.Length; ++i)
                    {                        
                        string[] NVPair = urlPairs[i].Split('=');
                        if (NVPair.Length > 1)
                        {
                            string name = (NVPair[0].Trim(new char[] { '?', ' ' }));
                            string value = (NVPair[1].Trim());
                            entryPointQueryString.Add(name, value);
                        }
                    }                    

                    if (entryPointQueryString.Count > 0)
                        {
                            string bookMarkType = entryPointQueryString[JumpToEntryPoint_Type];
                            string interviewTopic = entryPointQueryString[JumpToEntryPoint_InterviewTopic];

                            //create the interview bookmark
                            BookmarkElement interviewTopicBookmark = new BookmarkElement();
                            // A missing or unknown type makes Enum.Parse throw. A null value
                            // raises ArgumentNullException, which derives from ArgumentException,
                            // so both cases fall back to type V with BookmarkTypeSpecified false.
                            try
                            {
                                interviewTopicBookmark.BookmarkType = (BookmarkTypeElement)Enum.Parse(typeof(BookmarkTypeElement), bookMarkType, true);
                                interviewTopicBookmark.BookmarkTypeSpecified = true;
                            }
                            catch (ArgumentException)
                            {
                                //Invalid bookmark type.
                                interviewTopicBookmark.BookmarkType = BookmarkTypeElement.V;
                                interviewTopicBookmark.BookmarkTypeSpecified = false;
                            }

                            // Only an interview (I) bookmark gets an Item, filled with the topic
                            // URL from the link. The S, T and V cases assign nothing, so the check
                            // below skips navigation for them.
                            switch (interviewTopicBookmark.BookmarkType)
                            {
                                case BookmarkTypeElement.I:
                                    InterviewBookmarkElement interviewBookmark = new InterviewBookmarkElement();
                                    interviewBookmark.AbsoluteInterviewTopicUrlEntry = interviewTopic;
                                    interviewTopicBookmark.Item = interviewBookmark;
                                    break;
                                case BookmarkTypeElement.S:
                                    break;
                                case BookmarkTypeElement.T:
                                    break;
                                case BookmarkTypeElement.V:
                                    break;
                            }

                            if (interviewTopicBookmark != null && interviewTopicBookmark.Item != null)
                            {
                                // The outline service is resolved at click time. If none is
                                // registered, the link does nothing.
                                IOutline outline = Ioc.TryResolve<IOutline>();
                                if (outline != null)
                                {
                                    outline.GotoBookmark(interviewTopicBookmark);
                                }
                            }
                        }

                    break;

                default:
                    break;
            }

            // Marking the event handled stops it from routing further, including the Hyperlink's
            // own navigation, for every tag type including unrecognised ones.
            e.Handled = true;
        }

        internal FlowDocumentScrollViewer FlowDocumentAsScrollViewer(FlowDocument flowDocument)
        {
            // Every document is wrapped in a new scroll viewer with the toolbar hidden and zoom
            // limited to the range 50 to 200 percent. Each frame navigation therefore creates a
            // separate history entry holding its own viewer.
            return new FlowDocumentScrollViewer() { IsToolBarVisible = false, MinZoom = 50, MaxZoom = 200, Document = flowDocument };
        }
    }
}
