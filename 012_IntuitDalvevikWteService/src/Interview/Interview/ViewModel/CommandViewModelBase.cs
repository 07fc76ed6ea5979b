/*
 * Gives view models three bindable commands, for hyperlinks, the app FAQ and named actions. Each
 * command is created on first read and kept. The hyperlink and FAQ commands publish DisplayHelp
 * notifications through ServiceMediator, and the action command calls the IInterview resolved from
 * Ioc. The constructor that takes a ViewExecutionContext sets up an action command with an empty
 * body, so ActionCommand then does nothing and the selection is left to the container.
 */
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    public class CommandViewModelBase : ViewModelBase
    {
        #region fields
        private RelayCommand<string> myHyperlinkCommand;
        private RelayCommand myAppFaqCommand;
        private RelayCommand<string> myActionCommand;
        #endregion fields

        #region ctor
        public CommandViewModelBase() 
            : base()
        {    
        }

        public CommandViewModelBase(ViewExecutionContext env)
            : base(env)
        {
            // Because this field is already set, the lazy getter in ActionCommand never replaces
            // it when this constructor is used.
            myActionCommand = new RelayCommand<string>(
                o => 
                    {
                        // select action handled by container
                    } 
                );
        }
        #endregion ctor

        #region Hyperlink Command
        public ICommand HyperlinkCommand
        {
            get
            {
                if (myHyperlinkCommand == null)
                {
                    myHyperlinkCommand = new RelayCommand<string>(o =>
                    {
                        ExecuteHyperlink(o);
                    });
                }

                return myHyperlinkCommand;
            }
        }

        private void ExecuteHyperlink(string param)
        {
            // param is url for HyperlinkButton
            if (!string.IsNullOrEmpty(param))
            {
                // A null or empty parameter is skipped without any logging.
                if (Logger.Instance().IsTraceEnabled())
                {
                    Logger.Instance().Trace(string.Format("Move to hyperlink: {0}", param));
                }

                // parse url
                string idstring = BindHelper.GetIdString(param);
                // BindHelper splits the parameter into an id and a value; the id picks a branch
                // below, and an unknown id does nothing.
                string valstring = BindHelper.GetValue(param);

                if (idstring == "HyperTo")
                {
                    // HyperTo shows help for the named screen as a popup.
                    DisplayHelpEventArgs dhArgs = new DisplayHelpEventArgs();
                    dhArgs.Type = HelpType.Screen;
                    dhArgs.ScreenId = valstring;
                    dhArgs.PopupHelp = true;
                    ServiceMediator.EventMediator.Publish(DisplayHelp.DisplayHelpNotification, this, dhArgs);
                }
                else if (idstring == "AppHelp")
                {
                    // AppHelp sends the value as the screen id with PopupHelp false.
                    DisplayHelpEventArgs dhArgs = new DisplayHelpEventArgs();
                    dhArgs.Type = HelpType.AppHelp;
                    dhArgs.ScreenId = valstring;
                    dhArgs.PopupHelp = false;
                    ServiceMediator.EventMediator.Publish(DisplayHelp.DisplayHelpNotification, this, dhArgs);
                }
                else if (idstring == "HyperToUrl")
                {
                    // Launch to this url in browser
                    string url = (valstring.Contains("://")) ? valstring : ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, valstring, string.Empty);
                    // A value containing "://" is used as the full URL; any other value is a key
                    // looked up in the product URL configuration, and a missing key gives an empty
                    // string that is logged as an error.
                    if (!string.IsNullOrEmpty(url))
                    {
                        JumpToUrl.StartBrowserAtUrl(url);
                    }
                    else
                    {
                        Logger.Instance().Error("HyperToUrl: Missing key in url.config; " + valstring);
                    }
                }
                else if (idstring == "FuegoHyperTo")
                {
                    // FuegoHyperTo works like HyperTo but asks for the FuegoScreens help type.
                    DisplayHelpEventArgs dhArgs = new DisplayHelpEventArgs();
                    dhArgs.Type = HelpType.FuegoScreens;
                    dhArgs.ScreenId = valstring;
                    dhArgs.PopupHelp = true;
                    ServiceMediator.EventMediator.Publish(DisplayHelp.DisplayHelpNotification, this, dhArgs);
                }
            }
        }
        #endregion Hyperlink Command

        #region AppFAQ Command
        public ICommand AppFaqCommand
        {
            get
            {
                if (myAppFaqCommand == null)
                {
                    myAppFaqCommand = new RelayCommand(
                        ()
                        =>
                    {
                        ExecuteAppFaq();
                    });
                }

                return myAppFaqCommand;
            }
        }

        private void ExecuteAppFaq()
        {
            // The FAQ request carries no screen id and always opens as a popup.
            DisplayHelpEventArgs dhArgs = new DisplayHelpEventArgs();
            dhArgs.Type = HelpType.AppFaq;
            dhArgs.ScreenId = string.Empty;
            dhArgs.PopupHelp = true;
            ServiceMediator.EventMediator.Publish(DisplayHelp.DisplayHelpNotification, this, dhArgs);
        }
        #endregion AppFAQ Command

        #region Action Command
        public ICommand ActionCommand
        {
            get
            {
                if (myActionCommand == null)
                {
                    myActionCommand = new RelayCommand<string>(o =>
                    {
                        ExecuteAction(o); 
                    });
                }

                return myActionCommand;
            }
        }

        private void ExecuteAction(string param)
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("Execute Action: {0}", param));
            }

            // "Back" is checked first and sets a result code instead of going to EasyStepAction.
            // Any other non-empty name is passed on with an empty second argument, and null or
            // empty is only traced.
            if (param == "Back")
            {
                // Back button
                IInterview iInterview = Ioc.Resolve<IInterview>();
                iInterview.SetUserControlResultCode(ResultCodes.kEPRC_Back);
            }
            else if (!string.IsNullOrEmpty(param))
            {
                IInterview iInterview = Ioc.Resolve<IInterview>();
                iInterview.EasyStepAction(param, string.Empty);
            }
        }
        #endregion Action Command
    }
}
