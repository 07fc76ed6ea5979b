/*
 * Carries the settings for a message-box style alert from the code that raises it to the code that
 * shows it, and carries the user's answer back in Result. The constructors fill only prompt,
 * buttons, icon and default button. Everything else is set through properties afterwards. The
 * handler writes Result, which the raiser reads once the event returns. AutomationDriver.DoAlert
 * fills Result from a script instead of showing anything.
 */
namespace Intuit.Dalvevik.Map.UI
{
    using System;
    using System.Windows.Forms;

    public class AlertEventArgs : System.EventArgs
    {
        private string myCaption;

        private string myPrompt;

        /// <summary>
        /// Left unset, the enum defaults give an OK button only, no icon, and the first button as
        /// default.
        /// </summary>
        private MessageBoxButtons myButtons;

        private MessageBoxDefaultButton myDefaultButton;

        private MessageBoxIcon myIcon;

        private object myTag;

        private int myLegacyError;

        private bool myShowContactUsLink;

        private IWin32Window myParent;

        /// <summary>
        /// Starts as DialogResult.None until a handler assigns it, for example from the Result
        /// attribute of a scripted Alert response.
        /// </summary>
        private DialogResult myDialogResult;

        /// <summary>
        /// Caption stays null with this and every other constructor, so it must be set separately
        /// if a title is wanted.
        /// </summary>
        public AlertEventArgs(string prompt)
        {
            this.Prompt = prompt;
        }

        public AlertEventArgs(string prompt, MessageBoxButtons buttons)
        {
            this.Prompt = prompt;
            this.Buttons = buttons;
        }

        public AlertEventArgs(string prompt, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            this.Prompt = prompt;
            this.Buttons = buttons;
            this.Icon = icon;
        }

        public AlertEventArgs(string prompt, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            this.Prompt = prompt;
            this.Buttons = buttons;
            this.Icon = icon;
            this.DefaultButton = defaultButton;
        }

        public string Caption
        {
            get
            {
                return this.myCaption;
            }

            set
            {
                this.myCaption = value;
            }
        }

        public string Prompt
        {
            get
            {
                return this.myPrompt;
            }

            set
            {
                this.myPrompt = value;
            }
        }

        public MessageBoxButtons Buttons
        {
            get
            {
                return this.myButtons;
            }

            set
            {
                this.myButtons = value;
            }
        }

        public MessageBoxDefaultButton DefaultButton
        {
            get
            {
                return this.myDefaultButton;
            }

            set
            {
                this.myDefaultButton = value;
            }
        }

        public MessageBoxIcon Icon
        {
            get
            {
                return this.myIcon;
            }

            set
            {
                this.myIcon = value;
            }
        }

        /// <summary>
        /// Untyped value passed along with the alert; this class never reads it.
        /// </summary>
        public object Tag
        {
            get
            {
                return this.myTag;
            }

            set
            {
                this.myTag = value;
            }
        }

        public int LegacyError
        {
            get
            {
                return this.myLegacyError;
            }

            set
            {
                this.myLegacyError = value;
            }
        }

        public bool ShowContactUsLink
        {
            get
            {
                return this.myShowContactUsLink;
            }

            set
            {
                this.myShowContactUsLink = value;
            }
        }

        /// <summary>
        /// Owner window for the alert; a WPF window can be supplied through WinFormShim, which
        /// exposes its native handle as an IWin32Window.
        /// </summary>
        public IWin32Window Parent
        {
            get
            {
                return this.myParent;
            }

            set
            {
                this.myParent = value;
            }
        }

        public DialogResult Result
        {
            get
            {
                return this.myDialogResult;
            }

            set
            {
                this.myDialogResult = value;
            }
        }

        /// <summary>
        /// Starts as the empty string rather than null, like the cancel override below; only an
        /// explicit assignment can make either of them null.
        /// </summary>
        private string _okButtonTextOverride = string.Empty;

        public string OkButtonTextOverride
        {
            get
            {
                return _okButtonTextOverride;
            }

            set
            {
                _okButtonTextOverride = value;
            }
        }

        private string _cancelButtonTextOverride = string.Empty;

        public string CancelButtonTextOverride
        {
            get
            {
                return _cancelButtonTextOverride;
            }

            set
            {
                _cancelButtonTextOverride = value;
            }
        }
    }
}
