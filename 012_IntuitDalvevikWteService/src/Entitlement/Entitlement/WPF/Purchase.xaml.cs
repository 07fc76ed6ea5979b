/*
 * Defines the script-callable object for the purchase window, tied to a PurchaseView, a Wpf
 * ChromiumWebBrowser and a navigation DispatcherTimer. Close requests stop that timer if it is
 * running, then on the UI thread show progress, close the window and clear progress. The online
 * purchase and reentitlement calls pass straight to the view model with debug logging and no
 * exception handling. The phone purchase reads confirmation numbers and state selections from the
 * page into PhoneInfo and verifies them through the presenter. It then either closes the window or
 * flags the entry in the page.
 */
using CefSharp;
using CefSharp.Wpf;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map.UI.WinForm;
using CefExtensions = Intuit.Dalvevik.Map.UI.WinForm.CefWinExtensions;
using Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel;
using System;
using System.Windows;
using System.Windows.Threading;

namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.WPF
{
   public class BoundObject
    {
        private ChromiumWebBrowser Browser; 
        private PurchaseView currentContext;
        private PurchaseViewViewModel myViewModel;
        /// <summary>
        /// The field starts as a fresh timer, but the constructor replaces it with the caller's,
        /// which is the one stopped before the window closes.
        /// </summary>
        private DispatcherTimer myNavigationTimer = new DispatcherTimer();
        

        /// <summary>
        /// A window that is not a PurchaseView leaves currentContext null; the error is logged
        /// here, and every method that closes the window then returns early.
        /// </summary>
        public BoundObject(Window context, ChromiumWebBrowser control, DispatcherTimer timer, PurchaseViewViewModel myVM)
        {
            currentContext = context as PurchaseView;
            if (currentContext == null)
            {
                Logger.Instance().Error("BoundObject: Context is not PurchaseView");
            }
            Browser = control;
            myNavigationTimer = timer;
            myViewModel = myVM;
        }

        public void ttdDone()
        {
            Logger.Instance().Debug("ttdDone of interop triggered");
            if (currentContext == null)
            {
                return;
            }
            // The caller's navigation timer is stopped before the window closes.
            if (myNavigationTimer.IsEnabled)
            {
                myNavigationTimer.Stop();
            }
            // All three steps run inside one Invoke, so CloseProgress follows Close in the same
            // pass on the UI thread.
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                currentContext.CEFWebControl_ShowProgress("Loading...");
                currentContext.Close();
                currentContext.CEFWebControl_CloseProgress();
            }));
            Logger.Instance().Debug("ttdDone of interop completed");
        }

        /// <summary>
        /// No try block or connectivity check here: an exception from the view model propagates out
        /// of this method.
        /// </summary>
        public void ttax_ContinueOnlinePurchase()
        {
            Logger.Instance().Debug("ttax_ContinueOnlinePurchase of interop triggered");           
            myViewModel.StartOnlinePurchase();            
            Logger.Instance().Debug("ttax_ContinueOnlinePurchase of interop completed");
        }

        public void ttax_OnlineReentitle()
        {
            Logger.Instance().Debug("ttax_OnlineReentitle of interop triggered");
            myViewModel.StartOnlineReentitlement();
            Logger.Instance().Debug("ttax_OnlineReentitle of interop completed");
        }

        /// <summary>
        /// Same sequence as ttdDone; both page controls end in the same close.
        /// </summary>
        public void ttax_Close()
        {
            Logger.Instance().Debug("ttax_Close of interop triggered");
            if (currentContext == null)
            {
                return;
            }
            if (myNavigationTimer.IsEnabled)
            {
                myNavigationTimer.Stop();
            }
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                currentContext.CEFWebControl_ShowProgress("Loading...");
                currentContext.Close();
                currentContext.CEFWebControl_CloseProgress();
            }));
            Logger.Instance().Debug("ttax_Close of interop completed");

        }

        /// <summary>
        /// Being async void, the page's call returns at the first await; the remaining steps,
        /// including the close, run when the awaited reads finish.
        /// </summary>
        public async void ttax_CompletePhonePurchase()
        {
            Logger.Instance().Debug("ttax_CompletePhonePurchase of interop triggered");
            if (currentContext == null)
            {
                return;
            }
            try
            {
                if (Browser.GetDocument() == null)
                {
                    return;
                }

                var htmlConfirmation2 = CefExtensions.GetElementById("ttax_ConfirmationInput2", Browser);
                // Index 1 is written only when PhoneInfo has at least two items; the first item's
                // block below needs only one.
                if (htmlConfirmation2 != null && myViewModel.PhoneInfo != null && myViewModel.PhoneInfo.Items != null && myViewModel.PhoneInfo.Items.Count >= 2)
                {
                    var attribute = await Browser.GetAttribute("ttax_ConfirmationInput2");
                    if (attribute != null)
                    {
                        myViewModel.PhoneInfo.Items[1].ConfirmationNumber = attribute;
                    }

                    // The selector element id is the prefix plus the view model's selector id; the
                    // second item uses the ttax_stateSelect2_ prefix, the first item
                    // ttax_stateSelect_.
                    var stateSelectorId = myViewModel.GetStateSelectorId();
                    var stateSelector = await CefExtensions.GetElementById(("ttax_stateSelect2_" + stateSelectorId), Browser);
                    if (stateSelector != null)
                    {
                        var selectedValue2 = await Browser.GetAttribute(("ttax_stateSelect2_" + stateSelectorId));

                        if (selectedValue2 != null)
                        {
                            myViewModel.PhoneInfo.Items[1].StateMCTCode = selectedValue2;
                        }
                    }
                }

                var htmlConfirmation1 = CefExtensions.GetElementById("ttax_ConfirmationInput", Browser);
                if (htmlConfirmation1 != null && myViewModel.PhoneInfo.Items != null && myViewModel.PhoneInfo.Items.Count >= 1)
                {
                    var attribute = await Browser.GetAttribute("ttax_ConfirmationInput");
                    if (attribute != null)
                    {
                        myViewModel.PhoneInfo.Items[0].ConfirmationNumber = attribute;
                    }
                    var stateSelectorId = myViewModel.GetStateSelectorId();
                    var stateSelector = await CefExtensions.GetElementById(("ttax_stateSelect_" + stateSelectorId), Browser);
                    if (stateSelector != null)
                    {
                        var selectedValue2 = await Browser.GetAttribute(("ttax_stateSelect_" + stateSelectorId));
                        if (selectedValue2 != null)
                        {
                            myViewModel.PhoneInfo.Items[0].StateMCTCode = selectedValue2;
                        }
                    }
                }
                // The flag is reset before verification, so a thrown exception leaves it false
                // instead of holding an earlier result.
                myViewModel.IsPhoneEntitlementSucceeded = false;
                myViewModel.IsPhoneEntitlementSucceeded = myViewModel.Presenter.VerifyPhoneEntitlement(myViewModel.PhoneInfo);
                if (myViewModel.IsPhoneEntitlementSucceeded)
                {
                    // On success the timer is stopped before the window closes, as in the close
                    // methods, but without the progress calls.
                    if (myNavigationTimer.IsEnabled)
                    {
                        myNavigationTimer.Stop();
                    }
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        currentContext.Close();
                    }));
                }
                else
                {
                    // Input fields of Validated items are turned static by page functions only
                    // when both items exist; badNumber runs on every failure.
                    if (myViewModel.PhoneInfo != null && myViewModel.PhoneInfo.Items != null && myViewModel.PhoneInfo.Items.Count >= 2)
                    {
                        if (htmlConfirmation1 != null && myViewModel.PhoneInfo.Items[0].Validated)
                        {
                            Browser.ExecuteScriptAsync("window.confirmationInput1ToStatic();");
                        }
                        if (htmlConfirmation2 != null && myViewModel.PhoneInfo.Items[1].Validated)
                        {
                            Browser.ExecuteScriptAsync("window.confirmationInput2ToStatic();");
                        }
                    }
                    Browser.ExecuteScriptAsync("window.badNumber();");
                }
                Logger.Instance().Debug("ttax_CompletePhonePurchase of interop completed");
            }
            catch (Exception ex)
            {
                // Catches everything from the try, including exceptions raised after an await,
                // since an async void method has no caller to hand them to.
                Logger.Instance().Error($"PurchaseView::OnCompletePhonePurchaseClick - Error on purchase by phone", ex);
            }
        }

    }
}
