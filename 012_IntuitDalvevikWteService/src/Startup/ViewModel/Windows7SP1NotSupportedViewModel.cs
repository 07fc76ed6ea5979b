/*
 * Supplies the text and actions for a notice shown to Windows 7 users. The header and detail start
 * as built-in strings. SetMessageContent replaces both with the first message that
 * Pmcs.GetFeatureNotifications returns for the key winsevenmessaging, and keeps the defaults when
 * the list is empty or the call throws. Title is read from product resource configuration each
 * time it is requested. ActionCommand runs the chosen action and then always ends the process.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.Pmcs;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.Commands;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Resources;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Wte.Service.Notification;



namespace Intuit.Dalvevik.Wte.Service.Startup.ViewModel
{
    public class Windows7SP1NotSupportedViewModel : ViewModelBase
    {
        /// <summary>
        /// The format passes its single argument through unchanged, so Title equals the configured
        /// title attribute, or an empty string when there is none.
        /// </summary>
        private const String TITLE = "{0}";
        internal Action CloseAction;
        private RelayCommand<string> myActionCommand;
        private string _notSupportedMessageHeader =
        "Microsoft is ending support for Windows 7 - your computer is at risk for\nmalware and virus attacks\nUpgrade your operating system prior to using TurboTax";

        private string _unSupportedMessageDetail = "Your computer is running on Windows 7. As of January 14, 2020, Microsoft will no longer be providing security updates or support for PCs running Windows 7. This means your computer will be more vulnerable to security risks and viruses." +
        "To avoid these risks, Microsoft recommends upgrading to Windows 10.\n\nTo help maintain the security of your personal information, like your Social Security number and bank account information, you will need to upgrade your operating system.\n\nSelect \"Switch to Windows 10\"" +
        " to exit TurboTax and learn how to upgrade to Windows 10. Don’t worry, your TurboTax information is saved, so you can pick up right where you left off.\n\nBy selecting \"Continue on Windows 7\" you are acknowledging the risks of using TurboTax on Windows 7, (not recommended).";

        public Windows7SP1NotSupportedViewModel() { }



        public String NotSupportedOsMessageHeader
        {
            get { return _notSupportedMessageHeader; }
            set { _notSupportedMessageHeader = value; }
        }


        public String UnSupportedMessageDetail
        {
            get { return _unSupportedMessageDetail; }
            set { _unSupportedMessageDetail = value; }
        }

        /// <summary>
        /// The property setters raise no change notification, so this must run before the view
        /// reads the properties for the fetched text to show.
        /// </summary>
        public void SetMessageContent()
        {
            try
            {
                List<Message> result = Pmcs.Pmcs.GetFeatureNotifications("winsevenmessaging");

                // Only the first message is used. A null result throws here and lands in the
                // catch, which leaves the defaults in place.
                if (result.Count != 0)
                {
                    NotSupportedOsMessageHeader = result[0].title;
                    UnSupportedMessageDetail = result[0].message;
                }
                else
                {
                    Logger.Instance().Trace("PMCS service returned empty message list or unable to get message list content");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Trace("Exception occured while communicating with PMCS %s", ex);

            }
        }

        public ICommand ActionCommand
        {
            get
            {
                if (myActionCommand == null)
                {
                    this.myActionCommand = new RelayCommand<string>(
                         o =>
                         {
                             // Any parameter ends the process with exit code 0 after ExecuteAction
                             // runs, not only LearnMore.
                             ExecuteAction(o);
                             ExecuteExit();
                         });

                }
                return this.myActionCommand;
            }
        }
        private void ExecuteExit()
        {
            Logger.Instance().Trace("UnsupportedViewModel::Executing Action command");
            System.Environment.Exit(0);
        }

        private void ExecuteAction(string param)
        {
            Logger.Instance().Info("Execute Action: " + param);

            // The comparison is ordinal and case-sensitive, so only the exact string LearnMore
            // opens the link; learnmore does not.
            if (string.Equals(param, "LearnMore", StringComparison.Ordinal))
            {
                new JumpToURLCommand().Execute("OnLine.Windows7NotSupported");
            }
        }

        public string Title
        {
            get
            {
                // The XPath //@title selects a title attribute within the product resources
                // setting, with an empty string as the fallback.
                return string.Format(TITLE, Intuit.Dalvevik.Map.ConfigManager.GetStringUsingXPath(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.ProductResources", "//@title", string.Empty));
            }
        }
    }
}
