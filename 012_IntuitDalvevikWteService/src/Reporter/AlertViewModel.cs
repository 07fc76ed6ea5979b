/*
 * Turns an AlertEventArgs into bindable state for a WPF message box: button labels and visibility,
 * default button, icon, title, prompt text and optional help links. The main constructor reads the
 * args in a fixed order: buttons, then icon, then ExtractMessages, which splits tagged link markup
 * out of the prompt and rewrites Prompt in place. A button press maps the clicked label back to a
 * DialogResult and stores it in the same args object, so the code that raised the alert reads the
 * outcome from there. The link commands open the browser through JumpToUrl.
 */
namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    using System;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;

    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Mediator;
    using Intuit.Dalvevik.Map.UI;
    using Intuit.Dalvevik.Map.UI.Wpf;
    using Intuit.Dalvevik.Map.ViewModel;
    using Intuit.Dalvevik.Wte.Kernel;
    using Intuit.Dalvevik.Wte.Kernel.Config;

    using Binding = System.Windows.Data.Binding;
    using ComboBox = System.Windows.Controls.ComboBox;
    using MessageBoxButton = System.Windows.MessageBoxButton;
    using MouseEventArgs = System.Windows.Input.MouseEventArgs;
    using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
    using TextBox = System.Windows.Controls.TextBox;
    using Window = System.Windows.Window;
    using DialogResult = System.Windows.Forms.DialogResult;
    using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
    using MessageBoxDefaultButton = System.Windows.Forms.MessageBoxDefaultButton;
    using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
    using Image = System.Drawing.Image;

    public class AlertViewModel : ViewModelBase
    {
        #region internal member constants

        /// <summary>
        /// OK and Cancel are used only when the args carry no override text, as OkButtonText and
        /// CancelButtonText decide.
        /// </summary>
        internal const string myOkButtonText = "OK";
        internal const string myCancelButtonText = "Cancel";
        /// <summary>
        /// The leading underscore marks the next letter as the WPF access key, and
        /// HandleButtonPress matches on the full string, underscore included, so a label must be
        /// identical in both places.
        /// </summary>
        internal const string myYesButtonText = "_Yes";
        internal const string myNoButtonText = "_No";
        internal const string myIgnoreButtonText = "_Ignore";
        internal const string myRetryButtonText = "_Retry";
        internal const string myAbortButtonText = "_Abort";
        /// <summary>
        /// Shown by the parameterless constructor, and by AlertPrompt whenever IsInDesignMode is
        /// true.
        /// </summary>
        internal const string myDesignTimePromptText = "Click OK to continue";

        #endregion

        /// <summary>
        /// Shared by every member: the constructors fill it, ExtractMessages rewrites its Prompt,
        /// and HandleButtonPress writes Result back into it for the caller.
        /// </summary>
        private AlertEventArgs myAlertArgs;

        /// <summary>
        /// Button slots are positional, not tied to a result; InitializeButtons fills slots 1, 2
        /// and 3 in order from the MessageBoxButtons value.
        /// </summary>
        private bool myAlertButton1Visible;
        private bool myAlertButton2Visible;
        private bool myAlertButton3Visible;

        private string myAlertButton1Text;
        private string myAlertButton2Text;
        private string myAlertButton3Text;

        private RelayCommand myNavigateToURICommand;
        private RelayCommand myTechSupportCommand;
        private RelayCommand myContactUsCommand;
        private string firstPart = string.Empty;
        /// <summary>
        /// navigateURL, navigateURLText, remainingPart and titleText stay empty unless
        /// ExtractMessages finds the matching tags in the prompt.
        /// </summary>
        private string navigateURL = string.Empty;
        private string navigateURLText = string.Empty;
        private string remainingPart = string.Empty;
        private string titleText = string.Empty;
        /// <summary>
        /// Cache for ContactUsUri, filled on the first read outside design mode and reused after
        /// that.
        /// </summary>
        private string myContactUsUri = string.Empty;

        public AlertViewModel(AlertEventArgs alertArgs)
        {
            myAlertArgs = alertArgs;

            InitializeButtons();
            InitializeIcon();
            // ExtractMessages must run last because it shortens Prompt, while the two steps before
            // it only read Buttons, Icon and the override texts.
            ExtractMessages();
        }

        public AlertViewModel()
        {
            // Builds a single-OK alert with an information icon so a designer has something to
            // render; ExtractMessages is skipped because this fixed prompt carries no tags.
            myAlertArgs =
                new AlertEventArgs(myDesignTimePromptText, MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);

            InitializeButtons();
            InitializeIcon();
        }

        public string Title
        {
            get
            {
                // Falls back from the alert caption to the edition title, and then to a fixed
                // product name when both are null or empty.
                string title = (myAlertArgs != null && !string.IsNullOrEmpty(myAlertArgs.Caption))
                    ? myAlertArgs.Caption : Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementPresenter.EditionTitle;
                return string.IsNullOrEmpty(title) ? "TurboTax" : title;
            }
        }

        public bool AlertButton1Visible
        {
            get { return myAlertButton1Visible; }
            set
            {
                myAlertButton1Visible = value;
                OnPropertyChanged("AlertButton1Visible");
            }
        }

        public bool AlertButton2Visible
        {
            get { return myAlertButton2Visible; }
            set
            {
                myAlertButton2Visible = value;
                OnPropertyChanged("AlertButton2Visible");
            }
        }

        public bool AlertButton3Visible
        {
            get { return myAlertButton3Visible; }
            set
            {
                myAlertButton3Visible = value;
                OnPropertyChanged("AlertButton3Visible");
            }
        }

        public bool AlertButton1Default
        {
            // At most one of the three Default properties is true, since each compares the same
            // DefaultButton against a different value.
            get { return myAlertArgs.DefaultButton == MessageBoxDefaultButton.Button1 ? true : false; }
        }

        public bool AlertButton2Default
        {
            get { return myAlertArgs.DefaultButton == MessageBoxDefaultButton.Button2 ? true : false; }
        }

        public bool AlertButton3Default
        {
            get { return myAlertArgs.DefaultButton == MessageBoxDefaultButton.Button3 ? true : false; }
        }

        public string AlertButton1Text
        {
            get { return myAlertButton1Text; }
            set
            {
                myAlertButton1Text = value;
                OnPropertyChanged("AlertButton1Text");
            }
        }

        public string AlertButton2Text
        {
            get { return myAlertButton2Text; }
            set
            {
                myAlertButton2Text = value;
                OnPropertyChanged("AlertButton2Text");
            }
        }

        public string AlertButton3Text
        {
            get { return myAlertButton3Text; }
            set
            {
                myAlertButton3Text = value;
                OnPropertyChanged("AlertButton3Text");
            }
        }

        public bool TechSupportLinkVisible
        {
            get
            {
                // Only positive legacy codes show the link, while AlertPrompt appends any non-zero
                // code, so a negative code appears in the text without a support link.
                return IsInDesignMode || myAlertArgs.LegacyError > 0;
            }
        }

        public string TechSupportUri
        {
            get
            {
                // Outside design mode AlertService computes the link from the legacy error code;
                // the design-time value is a placeholder.
                return (!IsInDesignMode) ? AlertService.Instance.TechnicalSupportLink(myAlertArgs.LegacyError) : "http://www.product.example";
            }
        }
        
        public bool ContactUsLinkVisible
        {
            get
            {
                return IsInDesignMode || myAlertArgs.ShowContactUsLink;
            }
        }        

        public string ContactUsUri
        {
            get
            {
                if (IsInDesignMode)
                {
                    return "http://www.product.example";
                }
                
                // Config is read only while the cache is empty, and the fallback address is
                // non-empty, so the lookup and the missing-key log happen at most once per
                // instance.
                if (string.IsNullOrEmpty(myContactUsUri))
                {
                    myContactUsUri = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "OnLine.SupportSiteContactUs", string.Empty);
                    if (string.IsNullOrEmpty(myContactUsUri))
                    {
                        myContactUsUri = "https://support.product.example/contact/";
                        Logger.Instance().Error("URL Config missing OnLine.SupportSiteContactUs");
                    }
                }            
                return myContactUsUri;
            }
        }

        public string AlertPrompt
        {
            get
            {
                string alertPrompt = string.Empty;

                // Example: Prompt "Disk full" with LegacyError 1234 yields "Disk full", a blank
                // line, then "Error: 1234"; with LegacyError 0 the prompt comes back unchanged.
                if (!IsInDesignMode)
                {
                    alertPrompt = (myAlertArgs.LegacyError != 0) ?
                         myAlertArgs.Prompt  + Environment.NewLine + Environment.NewLine + "Error: " + myAlertArgs.LegacyError.ToString()
                        : myAlertArgs.Prompt;
                }
                else
                {
                    alertPrompt = myDesignTimePromptText;
                }
                return alertPrompt;
            }
        }

        public string NavigateURL
        {
            get
            {
                return navigateURL;
            }
        }

        public string NavigationText
        {
            get
            {
                return navigateURLText;
            }
        }

        public string RemainingText
        {
            get
            {
                return remainingPart;
            }
        }

        public string TitleText
        {
            get
            {
                return titleText;
            }
        }

        public ICommand NavigateToURICommand
        {
            get
            {
                // Created on first access and cached, so bindings always receive the same command
                // instance.
                return myNavigateToURICommand = myNavigateToURICommand ?? new RelayCommand(() => ExecuteNavigateToURICommand());
            }
        }

        void ExecuteNavigateToURICommand()
        {
            // NavigateURL is empty unless ExtractMessages found a <URLValue> pair.
            JumpToUrl.StartBrowserAtUrl(NavigateURL);
        }
        public BitmapSource Icon { get; set; }

        public void HandleButton1Press()
        {
            HandleButtonPress(AlertButton1Text);
        }

        public void HandleButton2Press()
        {
            HandleButtonPress(AlertButton2Text);
        }

        public void HandleButton3Press()
        {
            HandleButtonPress(AlertButton3Text);
        }

        /// <summary>
        /// Maps a clicked label back to a result by string equality, checking OK and Cancel first
        /// through their override-aware helpers. A null or empty label, or one that matches
        /// nothing, yields DialogResult.None. If an override equals another label such as "_Yes",
        /// the earlier OK or Cancel check wins.
        /// </summary>
        public void HandleButtonPress(string buttonText)
        {
            if (String.IsNullOrEmpty(buttonText))
            {
                myAlertArgs.Result = DialogResult.None;
            }
            else
            {
                if (buttonText.Equals(OkButtonText()))
                {
                    myAlertArgs.Result = DialogResult.OK;
                }
                else if (buttonText.Equals(CancelButtonText()))
                {
                    myAlertArgs.Result = DialogResult.Cancel;
                }
                else if (buttonText.Equals(myYesButtonText))
                {
                    myAlertArgs.Result = DialogResult.Yes;
                }
                else if (buttonText.Equals(myNoButtonText))
                {
                    myAlertArgs.Result = DialogResult.No;
                }
                else if (buttonText.Equals(myRetryButtonText))
                {
                    myAlertArgs.Result = DialogResult.Retry;
                }
                else if (buttonText.Equals(myIgnoreButtonText))
                {
                    myAlertArgs.Result = DialogResult.Ignore;
                }
                else if (buttonText.Equals(myAbortButtonText))
                {
                    myAlertArgs.Result = DialogResult.Abort;
                }
                else
                {
                    // shouldn't get here
                    myAlertArgs.Result = DialogResult.None;
                }
            }
        }

        /// <summary>
        /// Holds the GDI icon chosen by InitializeIcon; Icon is the WPF bitmap made from its
        /// handle.
        /// </summary>
        internal System.Drawing.Icon SystemIcon { get; set; }

        /// <summary>
        /// Splits a prompt that carries &lt;URLKey&gt; and &lt;URLValue&gt; markup into parts:
        /// titleText from an optional &lt;Title&gt;, navigateURLText from &lt;URLKey&gt;,
        /// navigateURL from &lt;URLValue&gt;, remainingPart from the text after &lt;/URLValue&gt;,
        /// and Prompt cut down to the text before &lt;URLValue&gt;. Example: "See
        /// &lt;URLKey&gt;help&lt;/URLKey&gt; at &lt;URLValue&gt;u&lt;/URLValue&gt; now." leaves
        /// Prompt "See  at ", link text "help", URL "u" and remainingPart " now.".
        /// </summary>
        private void ExtractMessages()
        {
            if (myAlertArgs != null && myAlertArgs.Prompt != null &&
                myAlertArgs.Prompt.Contains("<URLKey>") && myAlertArgs.Prompt.Contains("<URLValue>"))
            {
                try
                {
                    // These are the lengths of the opening tags "<URLKey>", "<URLValue>" and
                    // "<Title>". Each closing tag is one character longer, so each Remove adds one
                    // to cover it.
                    int endKeyTagLength = 8;
                    int endValueTagLength = 10;
                    int lenghtTitleStartTag = 7;

                    int startTag = myAlertArgs.Prompt.IndexOf("<Title>");
                    int endTag = myAlertArgs.Prompt.IndexOf("</Title>");
                    // When both tags are absent, both indexes are -1 and the step is skipped; a
                    // reversed pair is skipped as well.
                    if (startTag < endTag)
                    {
                        int contentStartIndex = startTag + lenghtTitleStartTag;
                        titleText = myAlertArgs.Prompt.Substring(contentStartIndex, endTag - contentStartIndex);
                        myAlertArgs.Prompt = myAlertArgs.Prompt.Remove(startTag, endTag + lenghtTitleStartTag - startTag + 1);
                    }

                    startTag = myAlertArgs.Prompt.IndexOf("<URLKey>");
                    endTag = myAlertArgs.Prompt.IndexOf("</URLKey>");
                    if (startTag < endTag)
                    {
                        int contentStartIndex = startTag + endKeyTagLength;
                        navigateURLText = myAlertArgs.Prompt.Substring(contentStartIndex, endTag - contentStartIndex);
                        //Remove the tag and its contents
                        myAlertArgs.Prompt = myAlertArgs.Prompt.Remove(startTag, endTag + endKeyTagLength - startTag + 1);
                    }

                    startTag = myAlertArgs.Prompt.IndexOf("<URLValue>");
                    endTag = myAlertArgs.Prompt.IndexOf("</URLValue>");
                    if (startTag < endTag)
                    {
                        int contentStartIndex = startTag + endValueTagLength;
                        navigateURL = myAlertArgs.Prompt.Substring(contentStartIndex, endTag - contentStartIndex);
                    }
                    // offset steps past the 11-character "</URLValue>" (opening length 10 plus 1),
                    // so remainingPart starts right after it.
                    int offset = endTag + endValueTagLength + 1;
                    remainingPart = myAlertArgs.Prompt.Substring(offset, myAlertArgs.Prompt.Length - offset);
                    // Cutting from <URLValue> to the end drops the URL markup and the trailing
                    // text from Prompt, since both are now held in their own fields.
                    myAlertArgs.Prompt = myAlertArgs.Prompt.Remove(startTag, myAlertArgs.Prompt.Length - startTag);
                }
                catch (Exception e)
                {
                    // The failure is logged and swallowed so the alert still shows; fields set
                    // before the exception keep their values, and Prompt keeps its last rewrite.
                    Logger.Instance().Error("AlertViewModel:ExtractMessages()- Failed to show the URL link to the user during the Alert info" + e.Message);
                }
            }
        }

        private void InitializeIcon()
        {
            // In WinForms, Error and Stop share Hand's value, Warning shares Exclamation's and
            // Information shares Asterisk's, so those names land in these cases too; None and any
            // other value use Images.tt_win_img.
            switch (myAlertArgs.Icon)
            {
                case MessageBoxIcon.Exclamation:
                    SystemIcon = SystemIcons.Exclamation;
                    break;
                case MessageBoxIcon.Hand:
                    SystemIcon = SystemIcons.Hand;
                    break;
                case MessageBoxIcon.Asterisk:
                    SystemIcon = SystemIcons.Information;
                    break;
                case MessageBoxIcon.Question:
                    SystemIcon = SystemIcons.Question;
                    break;
                default:
                    SystemIcon = Images.tt_win_img;
                    break;
            }

            // Converts the GDI icon handle into a WPF BitmapSource; Int32Rect.Empty takes the
            // whole icon.
            Icon = Imaging.CreateBitmapSourceFromHIcon(SystemIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        private void InitializeButtons()
        {
            // A MessageBoxButtons value not listed here sets nothing, leaving every button hidden
            // with a null label, which HandleButtonPress maps to DialogResult.None.
            switch (myAlertArgs.Buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:

                    AlertButton1Text = myAbortButtonText;
                    AlertButton2Text = myRetryButtonText;
                    AlertButton3Text = myIgnoreButtonText;

                    AlertButton1Visible = true;
                    AlertButton2Visible = true;
                    AlertButton3Visible = true;

                    break;
                case MessageBoxButtons.OK:

                    // Only button 1 gets a label; the hidden slots 2 and 3 keep their default null
                    // text.
                    AlertButton1Text = OkButtonText();
                    
                    AlertButton1Visible = true;
                    AlertButton2Visible = false;
                    AlertButton3Visible = false;

                    break;
                case MessageBoxButtons.OKCancel:

                    AlertButton1Text = OkButtonText();
                    AlertButton2Text = CancelButtonText();

                    AlertButton1Visible = true;
                    AlertButton2Visible = true;
                    AlertButton3Visible = false;

                    break;
                case MessageBoxButtons.RetryCancel:

                    AlertButton1Text = myRetryButtonText;
                    AlertButton2Text = CancelButtonText();

                    AlertButton1Visible = true;
                    AlertButton2Visible = true;
                    AlertButton3Visible = false;

                    break;
                case MessageBoxButtons.YesNoCancel:

                    AlertButton1Text = myYesButtonText;
                    AlertButton2Text = myNoButtonText;
                    AlertButton3Text = CancelButtonText();

                    AlertButton1Visible = true;
                    AlertButton2Visible = true;
                    AlertButton3Visible = true;

                    break;
                case MessageBoxButtons.YesNo:

                    AlertButton1Text = myYesButtonText;
                    AlertButton2Text = myNoButtonText;

                    AlertButton1Visible = true;
                    AlertButton2Visible = true;
                    AlertButton3Visible = false;

                    break;
            }
        }

        /// <summary>
        /// Returns the non-empty override if the args supply one, otherwise "OK"; HandleButtonPress
        /// calls it again, so the shown label and the compared label agree.
        /// </summary>
        private string OkButtonText()
        {
            if (!String.IsNullOrEmpty(myAlertArgs.OkButtonTextOverride))
            {
                return myAlertArgs.OkButtonTextOverride;
            }

            return myOkButtonText;
        }

        private string CancelButtonText()
        {
            if (!String.IsNullOrEmpty(myAlertArgs.CancelButtonTextOverride))
            {
                return myAlertArgs.CancelButtonTextOverride;
            }

            return myCancelButtonText;
        }

        public ICommand TechSupportCommand
        {
            get
            {
                return myTechSupportCommand = myTechSupportCommand ?? new RelayCommand(() => ExecuteTechSupportCommand());
            }
        }

        void ExecuteTechSupportCommand()
        {
            // TechSupportUri is recomputed from the current legacy error each time this runs.
            JumpToUrl.StartBrowserAtUrl(TechSupportUri);
        }

        public ICommand ContactUsCommand
        {
            get
            {
                return myContactUsCommand = myContactUsCommand ?? new RelayCommand(() => ExecuteContactUsCommand());
            }
        }

        void ExecuteContactUsCommand()
        {
            // Uses the cached ContactUsUri, so the config lookup from the first read is reused.
            JumpToUrl.StartBrowserAtUrl(ContactUsUri);
        }
    }
}
