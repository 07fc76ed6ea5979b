/*
 * Backs the first-use prompt that invites the user to connect an e-signature account. Every text
 * property takes a resource key and stores the translated string, and BindingDefaultText fills
 * them all during construction. The commands record a telemetry event and then open a configured
 * account or help link in the current language, store a remind-me date, or close the window; the
 * connect command also sends a message to a native window found by its class name. Setting Close,
 * like the close command, first saves the "don't ask again" setting when DontShow is checked.
 */
using Intuit.DORLEDEX.Accelerators.Configuration;
using Intuit.DORLEDEX.Accelerators.Logging;
using Intuit.DORLEDEX.Accelerators.ServiceContainer;
using Intuit.DORLEDEX.Accelerators.Services;
using Intuit.DORLEDEX.Accelerators.Settings;
using Intuit.DORLEDEX.Accelerators.Telemetry;
using Intuit.DORLEDEX.ProFile.Esignature.Service;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace Intuit.DORLEDEX.ProFile.Esignature.ViewModel
{
    internal class ConnectDocuSignViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolved from ServiceContainer in the constructor, so these services must be registered
        /// before the view model is created.
        /// </summary>
        private readonly ILog<ConnectDocuSignViewModel> log;
        private readonly ILanguageService languageService;
        private readonly IConfigurationReader configurationReader;
        private readonly ITelemetry telemetryService;

        private string eSignHeaderConnectTo;
        private string docuAdobeSignHeader;
        private string eSignHeaderCollectSign;
        private string connectToESign;
        private string connectToExistingESign;
        private string connectToProfileAccount;
        private string createRequestInProfile;
        private string createRequestChooseFrom;
        private string createRequestAnyDocument;
        private string markAndSend;
        private string markAndSendSendInDocuSign;
        private string markAndSendEveryRequest;
        private string demoSee;
        private string demoVideos;
        private string demoVideosPriview;
        private string noAccount;
        private string clickHere;
        private string eSignLearn;
        private string docuSignClickHereTxt;
        private string docuSignGetAccTxt;
        private string adobeSignClickHereTxt;
        private string adobeSignGetAccTxt;
        private string doNotAskMeAgain;
        private string connectDociSignBtnTxt;
        private string remindMeBtnTxt;
        /// <summary>
        /// close and dontShow are the only state besides the text fields; dontShow is read by
        /// CheckAndSetNeverShow.
        /// </summary>
        private bool close;
        private bool dontShow;

        /// <summary>
        /// Settings module and value names written by CheckAndSetNeverShow and
        /// ExecuteRemindMeLater.
        /// </summary>
        private const string SettingsModuleName = "ESignature";
        private const string DontShowEnable = "DontShowEnable";
        private const string ReminderDate = "ReminderDate";
        /// <summary>
        /// Resource keys for the text properties; BindingDefaultText repeats most of these as
        /// inline literals, so changing a constant here does not change the key that is bound
        /// unless the literal is changed too.
        /// </summary>
        private const string HeaderCollectSign = "ESign_HeaderCollectSignature";
        private const string HeaderConnectTo = "ESign_HeaderConnectTo";
        private const string HeaderDocuAdobeSign = "ESign_HeaderDocuAdobeSign";
        private const string ConnectToESign_Key = "ESign_ConnectToESign";
        private const string ConnectToExistingESign_Key = "ESign_ConnectToExistingESign";
        private const string ConnectToProfileAccount_Key = "ESign_ConnectToExistingAccount";
        private const string CreateRequestInProfile = "ESign_CrequestRequestInProfile";
        private const string CreateRequest_Choose = "ESign_CreateRequestChoose";
        private const string CreateRequest_Any_Document = "ESign_CreateRequestAnyDocument";
        private const string MarkAndSend_Key = "ESign_MarkAndSend";
        private const string MarkAndSend_Send_Key = "ESign_MarkAndSendKeepTrack";
        private const string MarkAndSend_Every_Request_Key = "ESign_MarkAndSendEveryRequest";
        private const string DemoSee = "ESign_See";
        private const string DemoVideos = "ESign_DemoVideos";
        private const string DemoVideosPriview = "ESign_DemoVideosPreiview";
        private const string NoAccount = "ESign_NoAccount";
        private const string DocuSignClickHere = "DocuSign_NoAccountClickHere";
        private const string DocuSignGetAcc = "DocuSign_GetAccTxt";
        private const string AdobeSignClickHere = "AdobeSign_NoAccountClickHere";
        private const string AdobeSignGetAcc = "AdobeSign_GetAccTxt";
        private const string DoNotAskMeAgainKey = "ESign_DoNotAskMeAgain";
        private const string ConnectDocuSignTxt = "ESign_ConnectESign";
        private const string RemindMeLaterTxt = "ESign_RemindMeLater";
        private const string ClickHereKey = "Esig_ClickHere";
        private const string ESigneLearnKey = "Esig_Learn";

        /// <summary>
        /// Like every text property below, the setter runs its value through GetDisplayString, so
        /// it must be given a resource key; assigning translated text would be looked up again as a
        /// key.
        /// </summary>
        public string ESignHeaderConnectTo
        {
            get => eSignHeaderConnectTo;
            set
            {
                eSignHeaderConnectTo = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(ESignHeaderConnectTo));
            }
        }

        public string DocuAdobeSignHeader
        {
            get => docuAdobeSignHeader;
            set
            {
                docuAdobeSignHeader = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(DocuAdobeSignHeader));
            }
        }

        public string ESignHeaderCollectSign
        {
            get => eSignHeaderCollectSign;
            set
            {
                eSignHeaderCollectSign = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(ESignHeaderCollectSign));
            }
        }

        public string ConnectToESign
        {
            get => connectToESign;
            set
            {
                connectToESign = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(ConnectToESign));
            }
        }

        public string ConnectToExistingESign
        {
            get => connectToExistingESign;
            set
            {
                connectToExistingESign = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(ConnectToExistingESign));
            }
        }

        public string ConnectToProfileAccount
        {
            get => connectToProfileAccount;
            set
            {
                connectToProfileAccount = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(ConnectToProfileAccount));
            }
        }

        public string CreateRequestInProfileTxt
        {
            get => createRequestInProfile;
            set
            {
                createRequestInProfile = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(CreateRequestInProfileTxt));
            }
        }

        public string CreateRequestChooseFromTxt
        {
            get => createRequestChooseFrom;
            set
            {
                createRequestChooseFrom = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(CreateRequestChooseFromTxt));
            }
        }

        public string CreateRequestAnyDocumentTxt
        {
            get => createRequestAnyDocument;
            set
            {
                createRequestAnyDocument = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(CreateRequestAnyDocumentTxt));
            }
        }

        public string MarkAndSendTxt
        {
            get => markAndSend;
            set
            {
                markAndSend = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(MarkAndSendTxt));
            }
        }

        public string MarkAndSendSendInDocuSignTxt
        {
            get => markAndSendSendInDocuSign;
            set
            {
                markAndSendSendInDocuSign = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(MarkAndSendSendInDocuSignTxt));
            }
        }

        public string MarkAndSendEveryRequestTxt
        {
            get => markAndSendEveryRequest;
            set
            {
                markAndSendEveryRequest = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(MarkAndSendEveryRequestTxt));
            }
        }

        public string DemoSeeTxt
        {
            get => demoSee;
            set
            {
                demoSee = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(DemoSeeTxt));
            }
        }

        public string DemoVideosTxt
        {
            get => demoVideos;
            set
            {
                demoVideos = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(DemoVideosTxt));
            }
        }

        public string DemoVideosPriviewTxt
        {
            get => demoVideosPriview;
            set
            {
                demoVideosPriview = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(DemoVideosPriviewTxt));
            }
        }

        public string NoAccountTxt
        {
            get => noAccount;
            set
            {
                noAccount = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(NoAccountTxt));
            }
        }

        public string ClickHere
        {
            get => clickHere;
            set
            {
                clickHere = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(ClickHere));
            }
        }

        /// <summary>
        /// Raises the notification with ESigneLearnKey rather than nameof, which works only because
        /// that constant's value equals this property's name; renaming either one stops bindings to
        /// this property from updating.
        /// </summary>
        public string Esig_Learn
        {
            get => eSignLearn;
            set
            {
                eSignLearn = languageService.GetDisplayString(value);
                SetPropertyChanged(ESigneLearnKey);
            }
        }

        public string DocuSignClickHereTxt
        {
            get => docuSignClickHereTxt;
            set
            {
                docuSignClickHereTxt = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(DocuSignClickHereTxt));
            }
        }

        public string DocuSignGetAccTxt
        {
            get => docuSignGetAccTxt;
            set
            {
                docuSignGetAccTxt = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(DocuSignGetAccTxt));
            }
        }

        public string AdobeSignClickHereTxt
        {
            get => adobeSignClickHereTxt;
            set
            {
                adobeSignClickHereTxt = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(AdobeSignClickHereTxt));
            }
        }

        public string AdobeSignGetAccTxt
        {
            get => adobeSignGetAccTxt;
            set
            {
                adobeSignGetAccTxt = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(AdobeSignGetAccTxt));
            }
        }

        public string DoNotAskMeAgainTxt
        {
            get => doNotAskMeAgain;
            set
            {
                doNotAskMeAgain = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(DoNotAskMeAgainTxt));
            }
        }

        public string ConnectDocuSignBtnTxt
        {
            get => connectDociSignBtnTxt;
            set
            {
                connectDociSignBtnTxt = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(ConnectDocuSignBtnTxt));
            }
        }

        public string RemindMeLaterBtnTxt
        {
            get => remindMeBtnTxt;
            set
            {
                remindMeBtnTxt = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(RemindMeLaterBtnTxt));
            }
        }

        /// <summary>
        /// Every assignment, true or false, calls CheckAndSetNeverShow before notifying, so the
        /// "don't ask again" choice is saved before the view reacts.
        /// </summary>
        public bool Close
        {
            get => close;
            set
            {
                close = value;
                CheckAndSetNeverShow();
                SetPropertyChanged(nameof(Close));
            }
        }

        /// <summary>
        /// Tracks the "don't ask again" option; setting it saves nothing on its own, only a later
        /// close does.
        /// </summary>
        public bool DontShow
        {
            get => dontShow;
            set
            {
                dontShow = value;
                SetPropertyChanged(nameof(DontShow));
            }
        }

        /// <summary>
        /// No can-execute predicate is passed to any of these commands in the constructor.
        /// </summary>
        public ICommand ConnectDocuSignCommand { get; set; }
        public ICommand RemindMeLaterCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        public ICommand CreateDocusignAccountCommand { get; set; }
        public ICommand CreateAdobesignAccountCommand { get; set; }
        public ICommand EsigIntegrationLinkCommand { get; set; }

        /// <summary>
        /// Win32 SendMessage with a wide-string lParam, called only by ExecuteConnectDocuSign.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

        /// <summary>
        /// Returns the handle as int, which the caller casts to IntPtr; a null window name matches
        /// any title, so only the class name selects the window.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// The services must be resolved before BindingDefaultText runs, because every text setter
        /// calls languageService.
        /// </summary>
        public ConnectDocuSignViewModel()
        {
            languageService = ServiceContainer.Resolve<ILanguageService>();
            log = ServiceContainer.Resolve<ILog<ConnectDocuSignViewModel>>();
            configurationReader = ServiceContainer.Resolve<IConfigurationReader>();
            telemetryService = ServiceContainer.Resolve<ITelemetry>();

            this.BindingDefaultText();
            ConnectDocuSignCommand = new Command.RelayCommand(ExecuteConnectDocuSign);
            RemindMeLaterCommand = new Command.RelayCommand(ExecuteRemindMeLater);
            CloseCommand = new Command.RelayCommand(ExecuteCloseMethod);
            CreateDocusignAccountCommand = new Command.RelayCommand(ExecuteCreateDocusignAccount);
            CreateAdobesignAccountCommand = new Command.RelayCommand(ExecuteCreateAdobesignAccount);
            EsigIntegrationLinkCommand = new Command.RelayCommand(ExecuteEsigIntegrationLink);
        }

        /// <summary>
        /// The event is tracked before the URL is checked, so a click is recorded even when nothing
        /// opens.
        /// </summary>
        private void ExecuteEsigIntegrationLink(object obj)
        {
            telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "FTU", "Integration Link Clicked");
            string esigHelpLink;

            // Canadian French selects the French configuration entry; every other language gets
            // the English one.
            if (languageService.CurrentLanguage == Language.CanadianFrench)
            {
                esigHelpLink = configurationReader.GetConfiguration("Esig\\esigIntegrationHelpLink\\French");
            }
            else
            {
                esigHelpLink = configurationReader.GetConfiguration("Esig\\esigIntegrationHelpLink\\English");
            }

            // Only a value that passes IsValidUrl is handed to Process.Start; a value that fails
            // the check leaves the click with no visible effect.
            if (ESigServiceHelper.IsValidUrl(esigHelpLink))
            {
                Process.Start(esigHelpLink);
            }
        }

        /// <summary>
        /// Follows the same steps as ExecuteEsigIntegrationLink, reading the DocuSign
        /// account-creation link for the current language.
        /// </summary>
        private void ExecuteCreateDocusignAccount(object obj)
        {
            telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "FTU", "New Docusign Account Creation Link Clicked");
            string docsignAccountLink;

            if (languageService.CurrentLanguage == Language.CanadianFrench)
            {
                docsignAccountLink = configurationReader.GetConfiguration("Esig\\DocuSign\\createAccountLink\\French");
            }
            else
            {
                docsignAccountLink = configurationReader.GetConfiguration("Esig\\DocuSign\\createAccountLink\\English");
            }

            if (ESigServiceHelper.IsValidUrl(docsignAccountLink))
            {
                Process.Start(docsignAccountLink);
            }
        }

        /// <summary>
        /// Follows the same steps as ExecuteEsigIntegrationLink, reading the Adobe Sign
        /// account-creation link for the current language.
        /// </summary>
        private void ExecuteCreateAdobesignAccount(object obj)
        {
            telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "FTU", "New Adobesign Account Creation Link Clicked");
            string adobesignAccountLink;

            if (languageService.CurrentLanguage == Language.CanadianFrench)
            {
                adobesignAccountLink = configurationReader.GetConfiguration("Esig\\AdobeSign\\createAccountLink\\French");
            }
            else
            {
                adobesignAccountLink = configurationReader.GetConfiguration("Esig\\AdobeSign\\createAccountLink\\English");
            }

            if (ESigServiceHelper.IsValidUrl(adobesignAccountLink))
            {
                Process.Start(adobesignAccountLink);
            }
        }

        /// <summary>
        /// Writes DontShowEnable only when the box is checked, storing "true" because bool.ToString
        /// gives "True" and it is lowercased. An unchecked box writes nothing, so a value saved
        /// earlier is not cleared here.
        /// </summary>
        private void CheckAndSetNeverShow()
        {
            try
            {
                if (this.DontShow)
                {
                    ServiceContainer.Resolve<ISettingsProvider>().SetValue(SettingsModuleName, DontShowEnable, this.dontShow.ToString().ToLower());
                    telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "FTU", "Dont Ask Link clicked");
                }
            }
            catch (Exception ex)
            {
                // Resolution or write failures are logged and swallowed, so the caller's close
                // still goes ahead.
                log.Error("Esig error in ConnectDocuSignViewModel_CheckAndSetNeverShow {0}", ex.ToString());
            }
        }

        /// <summary>
        /// obj must be the Window passed as the command parameter; any other type makes the cast
        /// throw before the message is sent.
        /// </summary>
        private void ExecuteConnectDocuSign(object obj)
        {
            telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "FTU", "Connect ESign Link clicked");
            // The target window is looked up by class name before this dialog closes, and message
            // 0x2461 is sent to it afterwards with wParam 0 and an empty string.
            var hwnd = (IntPtr)FindWindow("TDlgProfileMain", null);
            ((System.Windows.Window)obj).Close();
            SendMessage(hwnd, 0x2461, 0, "");
        }

        /// <summary>
        /// Stores the current date plus three days as the reminder date, then closes through Close,
        /// which also saves the "don't ask again" choice.
        /// </summary>
        private void ExecuteRemindMeLater(object obj)
        {
            try
            {
                telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "FTU", "Remind Later Link clicked");
                // The custom format gives a two-digit month and day and a four-digit year, and "/"
                // becomes the current culture's date separator. If this write throws, Close is
                // never set and the window stays open.
                ServiceContainer.Resolve<ISettingsProvider>().SetValue(SettingsModuleName, ReminderDate, string.Format("{0:MM/dd/yyyy}", DateTime.Now.AddDays(3)));
                this.Close = true;
            }
            catch (Exception ex)
            {
                // The error is only logged; the user sees no message and the window stays open.
                log.Error("Esig error in ConnectDocuSignViewModel_ExecuteRemindMeLater {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Assigns every text property its resource key, which each setter translates; ClickHere
        /// and Esig_Learn use the constants, the rest repeat the key literals.
        /// </summary>
        private void BindingDefaultText()
        {
            this.ESignHeaderCollectSign = "ESign_HeaderCollectSignature";
            this.ESignHeaderConnectTo = "ESign_HeaderConnectTo";
            this.DocuAdobeSignHeader = "ESign_HeaderDocuAdobeSign";
            this.ConnectToESign = "ESign_ConnectToESign";
            this.ConnectToExistingESign = "ESign_ConnectToExistingESign";
            this.ConnectToProfileAccount = "ESign_ConnectToExistingAccount";
            this.CreateRequestInProfileTxt = "ESign_CrequestRequestInProfile";
            this.CreateRequestChooseFromTxt = "ESign_CreateRequestChoose";
            this.CreateRequestAnyDocumentTxt = "ESign_CreateRequestAnyDocument";
            this.MarkAndSendTxt = "ESign_MarkAndSend";
            this.MarkAndSendSendInDocuSignTxt = "ESign_MarkAndSendKeepTrack";
            this.MarkAndSendEveryRequestTxt = "ESign_MarkAndSendEveryRequest";
            this.DemoSeeTxt = "ESign_See";
            this.DemoVideosTxt = "ESign_DemoVideos";
            this.DemoVideosPriviewTxt = "ESign_DemoVideosPreiview";
            this.NoAccountTxt = "ESign_NoAccount";
            this.DocuSignClickHereTxt = "DocuSign_NoAccountClickHere";
            this.DocuSignGetAccTxt = "DocuSign_GetAccTxt";
            this.AdobeSignClickHereTxt = "AdobeSign_NoAccountClickHere";
            this.AdobeSignGetAccTxt = "AdobeSign_GetAccTxt";
            this.DoNotAskMeAgainTxt = "ESign_DoNotAskMeAgain";
            this.ConnectDocuSignBtnTxt = "ESign_ConnectESign";
            this.RemindMeLaterBtnTxt = "ESign_RemindMeLater";
            this.ClickHere = ClickHereKey;
            this.Esig_Learn = ESigneLearnKey;
        }

        /// <summary>
        /// Saves the "don't ask again" choice directly, because closing the Window here does not go
        /// through the Close property.
        /// </summary>
        private void ExecuteCloseMethod(object obj)
        {
            this.CheckAndSetNeverShow();
            ((System.Windows.Window)obj).Close();
        }
    }
}
