/*
 * Backs the TurboTax Live pre-purchase screen: the constructors set the title, button text,
 * command parameter, price and demo-video flag, and ActionCommand routes the view's string
 * parameters to back, skip, purchase, how-it-works and terms actions. Back and skip set the
 * interview's result code. BuyNow either purchases directly, opens a sign-in overlay whose
 * Unloaded handler performs the purchase, or first asks an already signed-in user whether to keep
 * that account. UpdatePurchaseStatus turns a purchase result into a PaymentDone or Show result
 * code, and isReviewTab picks the review or start topic for every metric sent.
 */
#region

using System;
using System.Web;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map.Commands;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Analytics.TTLive;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Eventargs = Intuit.Dalvevik.Map.UI;
using Logger = Intuit.Dalvevik.Map.Logger;
using Intuit.Dalvevik.Wte.Service.Resources;
using Intuit.Dalvevik.Wte.Service.Pmcs;
using Intuit.Dalvevik.Wte.Service.OII;
using Intuit.Dalvevik.Wte.Service.Overlay;
using Intuit.Dalvevik.Wte.Service.Authentication;
using ServiceMediator = Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Service.Notification;
using System.Windows.Forms;

#endregion

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.TurboTaxLive
{
    /// <summary>
    /// Bound to a view: the data-bound properties raise change notifications, and ActionCommand
    /// receives the parameter strings that ExecuteAction compares against.
    /// </summary>
    internal class TTLivePrePurchaseViewModel : CommandViewModelBase
    {
        #region Private Variable

        private string titleText;
        private string buttonText;
        private string priceAmountText;
        /// <summary>
        /// Holds kEPRC_Back or kEPRC_Button1, as set by SetBackOnlyValue; these match the strings
        /// ExecuteAction tests for.
        /// </summary>
        private string commandParameter;
        private bool showDemoVideo;
        /// <summary>
        /// True when the screen comes from the filing review; it selects the review topic over
        /// start in each metrics event.
        /// </summary>
        private bool isReviewTab;
        private bool isBackOnly;
        private RelayCommand<string> myActionCommand;
        /// <summary>
        /// Starts false and changes only in OverlayContent_Unloaded, from the entitlement response
        /// of the overlay purchase.
        /// </summary>
        private bool isPurchased;
        #endregion

        #region Constructor

        /// <summary>
        /// SetValues fills the text and the review flag, and SetPrice fills the price.
        /// ShowDemoVideo is set only when an IEntitlementService resolves; otherwise it keeps its
        /// default of false.
        /// </summary>
        public TTLivePrePurchaseViewModel(bool backOnly = false, bool isFile = false)
        {
            this.SetValues(backOnly, isFile);
            SetPrice();
            var service = Ioc.TryResolve<IEntitlementService>();
            if (service != null)
            {
                ShowDemoVideo = service.IsTTLiveEnabled();
            }
        }

        /// <summary>
        /// Because myActionCommand is already set here, the lazy ActionCommand getter returns this
        /// command, whose body is empty, instead of creating one that calls ExecuteAction.
        /// </summary>
        public TTLivePrePurchaseViewModel(Map.ViewModel.ViewExecutionContext env, bool backOnly = false, bool isFile = false)
            : this(backOnly, isFile)
        {
            this.myActionCommand = new RelayCommand<string>(o =>
            {
            });
        }


        #endregion

        #region Data Bound Properties

        public string TitleText
        {
            get
            {
                return this.titleText;
            }
            set
            {
                this.titleText = value;
                this.OnPropertyChanged("TitleText");
            }
        }

        public string ButtonText
        {
            get
            {
                return this.buttonText;
            }
            set
            {
                this.buttonText = value;
                this.OnPropertyChanged("ButtonText");
            }
        }

        public string PriceAmountText
        {
            get
            {
                return this.priceAmountText;
            }
            set
            {
                this.priceAmountText = value;
                this.OnPropertyChanged("PriceAmountText");
            }
        }

        public string CommandParameter
        {
            get
            {
                return this.commandParameter;
            }
            set
            {
                this.commandParameter = value;
                this.OnPropertyChanged("CommandParameter");
            }
        }

        public bool ShowDemoVideo
        {
            get
            {
                return this.showDemoVideo;
            }
            set
            {
                this.showDemoVideo = value;
                this.OnPropertyChanged("ShowDemoVideo");
            }
        }

        #endregion
        /// <summary>
        /// Applies both construction flags. Because it is internal, it can be called again later to
        /// switch the button and title states.
        /// </summary>
        internal void SetValues(bool backOnly, bool isFile)
        {
            this.SetBackOnlyValue(backOnly);
            this.SetIsFileValue(isFile);
        }

        /// <summary>
        /// Prefixes the item price from EntitlementService with a dollar sign. Any exception is
        /// logged and swallowed, leaving PriceAmountText at its previous value, which is null for a
        /// new instance.
        /// </summary>
        internal void SetPrice()
        {
            try
            {
                TTLiveItem ttLiveItem = new TTLiveItem();
                if (ttLiveItem != null && EntitlementService.Instance != null)
                {
                    PriceAmountText = "$" + EntitlementService.Instance.GetSingleItemPrice(ttLiveItem);
                }
            }
            catch (Exception e)
            {
                LoggerUtil.CloudLoggingError("TurboTaxLive", "TTLivePrePurchaseViewModel - Error in fetching a price. " + e);
            }
        }

        /// <summary>
        /// True gives the take-me-back label with kEPRC_Back; false gives the skip label with
        /// kEPRC_Button1. ExecuteAction maps these to the interview's Back and Skip result codes.
        /// </summary>
        internal void SetBackOnlyValue(bool backOnly)
        {
            if (backOnly)
            {
                this.ButtonText = XAML_Resource.ttlive_takeMeBack;
                this.CommandParameter = "kEPRC_Back";
            }
            else
            {
                this.ButtonText = XAML_Resource.ttlive_skip;
                this.CommandParameter = "kEPRC_Button1";
            }
            isBackOnly = backOnly;
        }

        /// <summary>
        /// Besides choosing the title, the flag is passed to EntitlementPresenter.SetIsReviewTab,
        /// so the entitlement code shares it rather than only this view model.
        /// </summary>
        internal void SetIsFileValue(bool isFile)
        {
            this.TitleText = isFile ? XAML_Resource.ttlive_PrePurchase_Title_Review : XAML_Resource.ttlive_PrePurchase_Title;
            this.isReviewTab = isFile;
            EntitlementPresenter.SetIsReviewTab(isFile);
        }

        public bool GetIsFileValue()
        {
            return this.isReviewTab;
        }

        /// <summary>
        /// Created on first access when no constructor has set it; the created command forwards its
        /// string parameter to ExecuteAction.
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                if (this.myActionCommand == null)
                    this.myActionCommand = new RelayCommand<string>(o =>
                    {
                        this.ExecuteAction(o);
                    });

                return this.myActionCommand;
            }
        }

        /// <summary>
        /// Dispatches on the exact parameter string. A LiveTaxAdviceMetrix event with screen,
        /// filing status and topic is prepared first, and each branch supplies its event name. It
        /// is published at the end for every parameter except BuyNow, which publishes its own
        /// events; an unrecognised parameter still publishes it, with no event name set.
        /// </summary>
        private void ExecuteAction(string param)
        {
            LoggerUtil.CloudLoggingInfo("TurboTaxLive", "TTLivePrePurchaseViewModel called with parameter - " + param);
            var clickEvent = new LiveTaxAdviceMetrix();
            clickEvent.screen = TTLiveScreen.PrePurchase.ToString();
            clickEvent.efstatus = ElectronicFilingStatus.GetEFileStatusText();
            if (isReviewTab)
            {
                clickEvent.topic = TTLiveTopic.review.ToString();
            }
            else
            {
                clickEvent.topic = TTLiveTopic.start.ToString();
            }

            if (param == "kEPRC_Back")
            {
                // The Back result code returns control to the interview; the skip branch below
                // uses Skip the same way.
                Ioc.Resolve<Interview.IInterview>().SetUserControlResultCode(UIActions.Back);
                SendTTLiveClickEvents(ItemType.TTLiveEasyStepButton.ToString(), "Back");
                clickEvent.eventName = TTLiveEvent.TakeMeBackButtonClick.ToString();
            }
            else if (param == "kEPRC_Button1")
            {
                Ioc.Resolve<Interview.IInterview>().SetUserControlResultCode(UIActions.Skip);
                SendTTLiveClickEvents(ItemType.TTLiveEasyStepButton.ToString(), "No Thanks");
                clickEvent.eventName = TTLiveEvent.SkipButtonClick.ToString();
            }
            else if (param == "BuyNow")
            {
                // Records the purchase-window launch before any of the three purchase routes runs,
                // whatever they later do.
                LiveTaxAdviceMetrix bnClickEvent = new LiveTaxAdviceMetrix()
                {
                    screen = TTLiveScreen.PrePurchase.ToString(),
                    topic = clickEvent.topic,
                    eventName = TTLiveEvent.LaunchPurchaseWindow.ToString(),
                    efstatus = ElectronicFilingStatus.GetEFileStatusText()
                };
                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Map.ImprovedMetricsAggregatorEventArgs(bnClickEvent) { SendToSplunk = true });
                bool ttLivePurchaseStatus = false;
                // With enableURLHydration off, the purchase runs directly with no sign-in check.
                // Otherwise a user who is not signed in gets the sign-in overlay, and a signed-in
                // user is asked to confirm the current account.
                if (!Pmcs.Pmcs.FeatureState("enableURLHydration", true))
                {
                    ttLivePurchaseStatus = EntitlementPresenter.PurchaseTTLive();
                    UpdatePurchaseStatus(ttLivePurchaseStatus);
                }
                else if (!OIIHandler.IsUserSignedIn)
                {
                    // For this route, the purchase itself is made in OverlayContent_Unloaded once
                    // the overlay goes away.
                    launchOIIandPurchase();
                }
                else
                {
                    LiveTaxAdviceMetrix iosClickEvent = new LiveTaxAdviceMetrix()
                    {
                        screen = TTLiveScreen.PrePurchase.ToString(),
                        topic = clickEvent.topic,
                        efstatus = ElectronicFilingStatus.GetEFileStatusText()
                    };
                    var auth = Ioc.TryResolve<IAuthentication>();
                    // The prompt shows the session user's id. Yes purchases with that account, No
                    // signs out and reopens sign-in, and Cancel stops.
                    Map.UI.AlertEventArgs alertEventArgs = new Map.UI.AlertEventArgs(String.Format(Map.Resources.CS_Resource.AlreadySignedInMessageText, auth.GetCurrentUserId(ScopeType.Session)), System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    DialogResult result;
                    // If the mediator returns no AlertEventArgs, no purchase is attempted and the
                    // account-prompt metric is not published.
                    Map.UI.AlertEventArgs e = ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, alertEventArgs) as Map.UI.AlertEventArgs;
                    if (e != null)
                    {
                        result = e.Result;
                        if (result.Equals(DialogResult.Yes))
                        {
                            LoggerUtil.CloudLoggingInfo("OII", "OII Flow::User clicked Yes on an already signed-in message.");
                            // The return is saved before purchasing; when the save returns false,
                            // the purchase is skipped and a save-dialog cancel metric is recorded
                            // instead.
                            if (EntitlementPresenter.SaveBeforePurchasing(string.Empty))
                            {
                                ttLivePurchaseStatus = EntitlementPresenter.PurchaseTTLive();
                                UpdatePurchaseStatus(ttLivePurchaseStatus);
                            }
                            else
                            {
                                var clickEvent2 = new Analytics.TTLive.TTLiveItemClick()
                                {
                                    ItemCategory = Analytics.TTLive.ItemCategory.EasyStep.ToString(),
                                    ItemType = "TTLive Purchase Save Prompt",
                                    ItemName = "Cancel From Save Dialog",
                                    TimeStamp = DateTime.Now.ToString()
                                };
                                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Map.ImprovedMetricsAggregatorEventArgs(clickEvent2) { SendToSplunk = true });
                            }
                            iosClickEvent.eventName = TTLiveEvent.AlreadyLoggedinMessageYesClick.ToString();
                        }
                        else if (result.Equals(DialogResult.No))
                        {
                            LoggerUtil.CloudLoggingInfo("OII", "OII Flow::User clicked No on an already signed-in message.");
                            // Shows sign-out progress, ends the session, then deletes the cookies
                            // in CEF's global cookie manager so the sign-in overlay does not reuse
                            // the old browser session.
                            ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, null, new Eventargs.ProgressEventArgs("OIISignOut", "Signing Out"));
                            auth.SignOut(ScopeType.Session, null);
                            CefSharp.Cef.GetGlobalCookieManager().DeleteCookies();
                            // launchOIIandPurchase is run through the application's UI dispatcher
                            // because it creates WPF overlay content.
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                launchOIIandPurchase();
                                ttLivePurchaseStatus = isPurchased;
                            });
                            iosClickEvent.eventName = TTLiveEvent.AlreadyLoggedinMessageNoClick.ToString();
                        }
                        else
                        {
                            // Any other result, such as Cancel or closing the prompt, makes no
                            // purchase and only records the cancel metric.
                            LoggerUtil.CloudLoggingInfo("OII", "OII Flow::User clicked close on an already signed-in message.");
                            iosClickEvent.eventName = TTLiveEvent.AlreadyLoggedinMessageCancelClick.ToString();
                        }
                        ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Map.ImprovedMetricsAggregatorEventArgs(iosClickEvent) { SendToSplunk = true });
                    }
                }

                // Sent for every BuyNow route, after that route has finished or handed off to the
                // overlay.
                SendTTLiveClickEvents(ItemType.TTLiveEasyStepButton.ToString(), "I want tax advice");
                
            }
            else if (param == "HowItWorks")
            {
                // ShowDialog blocks, so the click metrics for this link are sent only after the
                // how-it-works window closes.
                LaunchHowItWorksWindow();
                SendTTLiveClickEvents(ItemType.TTLiveEasyStepLink.ToString(), "Learn about how it works");
                clickEvent.eventName = TTLiveEvent.ShowHowItWorksButton.ToString();

            }
            else if (param == "TandC")
            {
                JumpToURLCommand urlCommand = new JumpToURLCommand();
                // The command is given the key string OnLine.TTLiveEULAURL, in the same key style
                // as the how-it-works setting read from configuration.
                urlCommand.Execute("OnLine.TTLiveEULAURL");
                SendTTLiveClickEvents(ItemType.TTLiveEasyStepLink.ToString(), "EULA from Pre-Purchase");
                clickEvent.eventName = TTLiveEvent.EULALinkCLick.ToString();
            }
            if(param != "BuyNow")
                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Map.ImprovedMetricsAggregatorEventArgs(clickEvent) { SendToSplunk = true });
        }

        /// <summary>
        /// Shared final step of the purchase routes. True sets PaymentDone and publishes the
        /// OnTTLivePurchased command; false sets Show and logs an error. Either way, a success or
        /// failure metric with the current topic is published.
        /// </summary>
        private void UpdatePurchaseStatus(bool result)
        {
            var clickEvent = new LiveTaxAdviceMetrix();
            clickEvent.screen = TTLiveScreen.PrePurchase.ToString();
            clickEvent.efstatus = ElectronicFilingStatus.GetEFileStatusText();
            if (isReviewTab)
            {
                clickEvent.topic = TTLiveTopic.review.ToString();
            }
            else
            {
                clickEvent.topic = TTLiveTopic.start.ToString();
            }

            if (result)
            {
                Ioc.Resolve<Interview.IInterview>().SetUserControlResultCode(UIActions.PaymentDone);
                ServiceMediator.CommandMediator.Publish(ServiceCommands.OnTTLivePurchased, null, null);
                clickEvent.eventName = TTLiveEvent.PurchaseSuccessful.ToString();
                LoggerUtil.CloudLoggingInfo("TurboTaxLive", "TTLivePrePurchaseViewModel TTLive Purchase successfully completed with status - " + result.ToString());
            }
            else
            {
                Ioc.Resolve<Interview.IInterview>().SetUserControlResultCode(UIActions.Show);
                clickEvent.eventName = TTLiveEvent.PurchaseFailure.ToString();
                LoggerUtil.CloudLoggingError("TurboTaxLive", "TTLivePrePurchaseViewModel TTLive Purchase not successful with status - " + result.ToString());
            }
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Map.ImprovedMetricsAggregatorEventArgs(clickEvent) { SendToSplunk = true });
        }
        /// <summary>
        /// Publishes a generic EasyStep item-click metric; the timestamp is local time formatted by
        /// the current culture.
        /// </summary>
        private static void SendTTLiveClickEvents(string itemType, string itemName)
        {
            var clickEvent = new Analytics.TTLive.TTLiveItemClick()
            {
                ItemCategory = Analytics.TTLive.ItemCategory.EasyStep.ToString(),
                ItemType = itemType,
                ItemName = itemName,
                TimeStamp = DateTime.Now.ToString()
            };
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Map.ImprovedMetricsAggregatorEventArgs(clickEvent) { SendToSplunk = true });
        }
        
        /// <summary>
        /// The configured how-it-works URL, empty by default, is replaced by the first PMCS
        /// notification message for howitworksvideolink when any exist; any further messages are
        /// ignored.
        /// </summary>
        private void LaunchHowItWorksWindow()
        {

            TTLiveLearnMoreViewModel learnMoreViewModel = new TTLiveLearnMoreViewModel();

            var howItWorksUri = Map.ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "Online.TTLiveHowItWorksUrl", string.Empty);

            // call PMCS to get video
            var messages = Pmcs.Pmcs.GetFeatureNotifications("howitworksvideolink");
            if (messages.Count != 0)
            {
                howItWorksUri = messages[0].message;
            }
            else
            {
                Map.Logger.Instance().Trace("PMCS service returned empty message list or unable to get message list content");
            }

            // The existing query is kept and the four player parameters are appended to it, so a
            // source query of v=1 becomes v=1&theme=dark&autoplay=1&keyboard=1&autohide=1.
            UriBuilder uri = new UriBuilder(howItWorksUri);
            var query = HttpUtility.ParseQueryString(uri.Query);
            query.Add("theme", "dark");
            query.Add("autoplay", "1");
            query.Add("keyboard", "1");
            query.Add("autohide", "1");
            uri.Query = query.ToString();
            learnMoreViewModel.URL = uri.ToString();

            // Launch dialog
            TTLiveLearnMore learnMoreDialog = new TTLiveLearnMore(learnMoreViewModel);
            learnMoreDialog.ShowDialog();
        }

        /// <summary>
        /// Starts the sign-in-then-purchase route by saving the return first. Only after a
        /// successful save is an OIIScreenLaunch metric sent and the overlay shown through
        /// ShowOIIWindow with the Purchase workflow. A failed save only records a save-dialog
        /// cancel metric, and any exception is logged rather than passed to the caller.
        /// </summary>
        private void launchOIIandPurchase()
        {
            try
            {
                if (EntitlementPresenter.SaveBeforePurchasing(string.Empty))
                {
                    var clickEvent = new LiveTaxAdviceMetrix()
                    {
                        screen = TTLiveScreen.PrePurchase.ToString(),
                        eventName = TTLiveEvent.OIIScreenLaunch.ToString(),
                        efstatus = ElectronicFilingStatus.GetEFileStatusText()
                    };
                    if (isReviewTab)
                    {
                        clickEvent.topic = TTLiveTopic.review.ToString();
                    }
                    else
                    {
                        clickEvent.topic = TTLiveTopic.start.ToString();
                    }
                    ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Map.ImprovedMetricsAggregatorEventArgs(clickEvent) { SendToSplunk = true });

                    string showOIIWindow = ServiceCommands.ShowOIIWindow;
                    OIIUC overlayContent = new OIIUC()
                    {
                        WorkflowText = XAML_Resource.oiiLoginText,
                        OIITopicType = TopicType.Ecommerce,
                        Workflow = "Purchase"
                    };
                    var showOIIArgs = new ShowAppOverlayEventArgs()
                    {
                        OverlayContent = overlayContent
                    };
                    ServiceMediator.CommandMediator.Publish(showOIIWindow, null, showOIIArgs);
                    // This subscription is the only link from the overlay back to this view model;
                    // OverlayContent_Unloaded makes the purchase.
                    overlayContent.Unloaded += new RoutedEventHandler(OverlayContent_Unloaded);
                }
                else
                {
                    var clickEvent = new Analytics.TTLive.TTLiveItemClick()
                    {
                        ItemCategory = Analytics.TTLive.ItemCategory.EasyStep.ToString(),
                        ItemType = "TTLive Purchase Save Prompt",
                        ItemName = "Cancel From Save Dialog",
                        TimeStamp = DateTime.Now.ToString()
                    };
                    ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Map.ImprovedMetricsAggregatorEventArgs(clickEvent) { SendToSplunk = true });
                }
            }
            catch (Exception e)
            {
                LoggerUtil.CloudLoggingError("OII", "Exception caught in LaunchOIIandPurchase flow. " + e);
            }
        }

        /// <summary>
        /// A signed-in user or a chosen guest checkout proceeds to purchase. Anything else counts
        /// as cancelling the overlay and only sends an OIIScreenCancel metric.
        /// </summary>
        private void OverlayContent_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (OIIHandler.IsUserSignedIn || OIIHandler.IsGuestCheckoutSelected)
                {
                    // Guest checkout gets its own metric, then follows the same purchase path as a
                    // signed-in user.
                    if (OIIHandler.IsGuestCheckoutSelected)
                    {
                        var clickEvent = new LiveTaxAdviceMetrix()
                        {
                            screen = TTLiveScreen.PrePurchase.ToString(),
                            eventName = TTLiveEvent.OIIScreenGuestCheckOutClick.ToString(),
                            efstatus = ElectronicFilingStatus.GetEFileStatusText()
                        };
                        if (isReviewTab)
                        {
                            clickEvent.topic = TTLiveTopic.review.ToString();
                        }
                        else
                        {
                            clickEvent.topic = TTLiveTopic.start.ToString();
                        }
                        ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Map.ImprovedMetricsAggregatorEventArgs(clickEvent) { SendToSplunk = true });
                    }
                    TTLiveItem holder = new TTLiveItem();
                    // The purchase item is tied to the current tax return's id. With no return
                    // context, the dialog is not shown and isPurchased keeps its earlier value.
                    CommerceContext entityStore = EntitlementService.Instance.GetGenericContextForCurrentTaxReturn();
                    if (entityStore != null && holder != null)
                    {
                        holder.TaxReturnId = entityStore.Return;
                        EntitlementResponse response = EntitlementPresenter.InvokePurchaseDialog(holder);
                        isPurchased = response.Entitled;
                    }
                    // Runs even when no purchase dialog was shown, so a missing return context
                    // reports failure unless an earlier overlay purchase set isPurchased.
                    UpdatePurchaseStatus(isPurchased);
                }
                else
                {
                    var clickEvent = new LiveTaxAdviceMetrix()
                    {
                        screen = TTLiveScreen.PrePurchase.ToString(),
                        eventName = TTLiveEvent.OIIScreenCancel.ToString(),
                        efstatus = ElectronicFilingStatus.GetEFileStatusText()
                    };
                    if (isReviewTab)
                    {
                        clickEvent.topic = TTLiveTopic.review.ToString();
                    }
                    else
                    {
                        clickEvent.topic = TTLiveTopic.start.ToString();
                    }
                    ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Map.ImprovedMetricsAggregatorEventArgs(clickEvent) { SendToSplunk = true });
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; one thrown before UpdatePurchaseStatus leaves the
                // interview result code unchanged.
                LoggerUtil.CloudLoggingError("OII", "Exception caught in Purchase flow in OverlayContent_Unloaded. " + ex);
            }
        }
    }
}
