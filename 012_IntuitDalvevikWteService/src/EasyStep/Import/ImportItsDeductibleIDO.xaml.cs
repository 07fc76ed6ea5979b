/*
 * Collects a user name and password for an online import and runs the request from the screen. The
 * control's Import button calls DoneClicked, which checks that both values are present. GetIDOData
 * then sends them through IImportService behind a modeless progress dialog, and
 * GetIDOResponseError turns an empty or error response into an alert. A usable response is parsed
 * by the import service, and the outcome goes to ActionCommand as a result code; BackCommand
 * leaves the screen.
 */
namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.Mediator;
    using Intuit.Dalvevik.Map.UI;
    using Intuit.Dalvevik.Map.UI.Wpf;
    using Intuit.Dalvevik.Map.ViewModel;
    using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
    using Intuit.Dalvevik.Wte.Service.Import;
    using Intuit.Dalvevik.Wte.Service.Interview;
    using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
    using Intuit.Dalvevik.Wte.Service.Outline;
    using Kernel;
    using System;
    using System.Windows.Controls;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;
    using System.Security;
    using System.Xml;
using Intuit.Dalvevik.Wte.Kernel.Core;

    /// <summary>
    /// Interaction logic for ImportItsDeductibleIDO.xaml
    /// </summary>
    public partial class ImportItsDeductibleIDO : System.Windows.Controls.UserControl
    {
        #region "Members"
        ImportItsDeductibleViewModel viewModel;
        #endregion "Members"

        #region "Construction"
        public ImportItsDeductibleIDO()
        {
            this.InitializeComponent();
            this.viewModel = new ImportItsDeductibleViewModel();
            this.DataContext = viewModel;
            // Masks go on the XAML boxes only in this constructor, and DoneClicked reads the typed
            // text back from these masks, not from the boxes.
            viewModel.SetupEditControls(password, username);
        }

        public ImportItsDeductibleIDO(ViewExecutionContext env)
        {
            this.InitializeComponent();
            this.viewModel = new ImportItsDeductibleViewModel(env);
            this.DataContext = viewModel;
        }
        #endregion "Construction"

        private void Import_Click(object sender, RoutedEventArgs e)
        {
            viewModel.DoneClicked(password, username);
        }
    }

    public class ImportItsDeductibleViewModel : CommandViewModelBase
    {
        private ICommand myBackCommand;

        public ImportItsDeductibleViewModel()
        {
        }

        public ImportItsDeductibleViewModel(ViewExecutionContext env)
            : base(env)
        {
            // These boxes belong to no displayed control. Because SetupEditControls takes the
            // password box first, fakeUI1 gets the password-protected mask.
            var fakeUI1 = new System.Windows.Controls.TextBox();
            var fakeUI2 = new System.Windows.Controls.TextBox();
            fakeUI1.Text = "password";
            fakeUI2.Text = "username";
            SetupEditControls(fakeUI1,fakeUI2);

            myBackCommand = new RelayCommand(() =>
            {
            });

        }

        /// <summary>
        /// Returns false and sets no masks when either box is null. Both masks suppress spaces, but
        /// only the first argument is passwordProtected, so swapping the arguments would hide the
        /// user name instead.
        /// </summary>
        public bool SetupEditControls(System.Windows.Controls.TextBox password, System.Windows.Controls.TextBox username)
        {
            if (password == null || username == null)
            {
                return false;
            }

            var mask1 = new MaskBehavior.Behavior();
            mask1.type = MaskBehavior.MaskType.RangeCharacterSetMask;
            mask1.passwordProtected = true;
            mask1.suppressSpace = true;
            MaskBehavior.SetMask(password, mask1);

            var mask2 = new MaskBehavior.Behavior();
            mask2.type = MaskBehavior.MaskType.RangeCharacterSetMask;
            mask2.passwordProtected = false;
            mask2.suppressSpace = true;
            MaskBehavior.SetMask(username, mask2);

            return true;
        }

        public void DoneClicked(System.Windows.Controls.TextBox password, System.Windows.Controls.TextBox username)
        {
            // In any other context a click does nothing: no alert, no request and no result code.
            if (this.ViewExecutionContext != ViewExecutionContext.FreshInterviewProcess)
            {
                return;
            }

            var passwordbehavior = MaskBehavior.GetMask(password);
            var usernamebehavior = MaskBehavior.GetMask(username);

            String user = usernamebehavior.text;
            SecureString sPassword = SecureStringHandler.ConvertStringToSecureString(passwordbehavior.text);

            // Chooses one of three messages. Both values are asked for by default, the password
            // alone when a user name is present, and the user name alone when a password is
            // present. An empty user name with password abc gives the user name prompt.
            if (string.IsNullOrEmpty(user) || (sPassword.Length == 0))
            {
                var proxySharingViewDialog = new AlertEventArgs("Please enter your user name and password", MessageBoxButtons.OK,MessageBoxIcon.Warning);
                if (!string.IsNullOrEmpty(user))
                {
                    proxySharingViewDialog = new AlertEventArgs("Please enter your password",
                                                                 MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (sPassword.Length > 0) 
                {
                    proxySharingViewDialog = new AlertEventArgs("Please enter your user name",
                                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, proxySharingViewDialog);
            }
            else
            {
                var importService = Ioc.TryResolve<IImportService>();
                if (importService == null)
                {
                    return;
                }

                // The new list drops IDs from any earlier import, so after a good response it
                // holds only this user name.
                importService.ImportContext.ImportableIDList = new List<String>();
                
                String response = GetIDOData(user, SecureStringHandler.ConvertSecureStringToString(sPassword));
                // An empty response means GetIDOData has already shown an alert, so no result code
                // is sent.
                if (!string.IsNullOrEmpty(response))
                {
                    importService.ImportContext.ImportableIDList.Add(user);
                    // kEPRC_Button4 stands when parsing fails; on success
                    // ImportContext.ImportToTarget chooses between kEPRC_Button7 and
                    // kEPRC_Button8.
                    String resultCode = "kEPRC_Button4";
                    ParseResults pr = importService.ParseStream(response);
                    if (pr.Success)
                    {
                        resultCode = importService.ImportContext.ImportToTarget ? "kEPRC_Button7" : "kEPRC_Button8";
                    }
                    ActionCommand.Execute(resultCode);
                }
            }

            if (sPassword != null)
            {
                sPassword.Dispose();
            }
        }

        public ICommand BackCommand
        {
            get
            {
                if (myBackCommand == null)
                {
                    myBackCommand = new RelayCommand(() =>
                    {
                        ExecuteBack();
                    });
                }
                return myBackCommand;
            }
        }

        public void ExecuteBack()
        {
            // With FromInterview false, the ItsDeductibleAuth location in EP_IMPORT.xml goes to
            // EatHistory before PrevScreen is set. With it true, PrevScreenFromImport is set and
            // history is left alone.
            bool fromInterview = Ioc.Resolve<IImportService>().ImportContext.FromInterview;
            EasyStepResultCodeType resultCode = fromInterview ? EasyStepResultCodeType.PrevScreenFromImport : EasyStepResultCodeType.PrevScreen;

            if (!fromInterview)
            {
                Ioc.TryResolve<IEasyStepInterop>().History.EatHistory(new EZStepLocation("easystep\\EP_IMPORT.xml", "ItsDeductibleAuth"));
            }
            Ioc.Resolve<IInterview>().SetUserControlResultCode((int)resultCode);
        }

        private String GetIDOData(String username, String password)
        {
            // The dialog is owned by the main window only when a WPF Application exists. It stays
            // open until the response has been checked.
            var dialog = new ImportContactingIDODialog();
            if (System.Windows.Application.Current != null)
            {
                dialog.Owner = System.Windows.Application.Current.MainWindow;
            }
            IDialogPrompt userPromptContactingIDODialog = new WpfDialogPromptProxy(dialog);
            String sURI = string.Empty;
            String urlencoded, resp = string.Empty;
            userPromptContactingIDODialog.ShowModeless();
            
            String taxYearString = "2015";

            // Only username and password are escaped, so characters such as & or = cannot split
            // the form fields; a password a&b is sent as a%26b.
            urlencoded = String.Format("partner={0}&taxYear={1}&username={2}&password={3}",
                    "ttwin", taxYearString,
                    Uri.EscapeDataString(username), Uri.EscapeDataString(password));
            SecureString pwd = new SecureString();
            // The credentials travel in the encoded body. The URI argument is empty, and the
            // SecureString passed is new and empty and is disposed right after the call.
            resp = Ioc.TryResolve<IImportService>().GetResponse(ImportRequestType.GetXmlResponse, urlencoded, sURI, pwd, "");
            pwd.Dispose();

            var error = GetIDOResponseError(resp);

            userPromptContactingIDODialog.CloseModeless();

            // Any error text raises a stop alert and blanks the response, which DoneClicked treats
            // as a failed request.
            if (!string.IsNullOrEmpty(error))
            {
                AlertEventArgs proxySingleButtonPromptOne = new AlertEventArgs(error, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, proxySingleButtonPromptOne);
                resp = string.Empty;
            }
            return resp;
        }


        /// <summary>
        /// Returns text to show the user, or an empty string when the response looks usable; an
        /// empty response always yields the fixed unavailable message.
        /// </summary>
        private String GetIDOResponseError(String resp)
        {
            const String RESP_FORMAT = "//error/message" ;   
            if (String.IsNullOrEmpty(resp))
            {
                return "ItsDeductible Online is not available at this time.  Please try again later. \n\nIf this problem persists contact ItsDeductible Online for additional information.";
            }

            try
            {
                XmlDocument respXml = new XmlDocument();
                respXml.XmlResolver = null;
                respXml.LoadXml(resp);
                // Matches the first message element under an error element at any depth. For
                // example, <r><error><message>Bad login</message></error></r> gives Bad login,
                // while an empty message counts as no error.
                XmlNode messageNode = respXml.SelectSingleNode(RESP_FORMAT);
                if (messageNode != null)
                {
                    return messageNode.InnerText;
                }
            }
            catch (Exception ex)
            {
                // Text that is not well-formed XML is only logged, and the empty return lets
                // DoneClicked pass it to ParseStream.
                Logger.Instance().Error(String.Format("Unable to get error from response: {0}", resp), ex);
            }
            return string.Empty;
        }
    }
}
