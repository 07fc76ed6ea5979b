/*
 * Exposes methods that script in the ECommerceView page calls to run the purchase flow: starting
 * an online purchase, restoring entitlements, closing the owning window, and completing a purchase
 * by phone. The phone path reads confirmation numbers and state selections out of the page and
 * writes them into the view model's PhoneInfo items. It then asks the presenter to verify them,
 * and either closes the window or calls page functions that flag the entry as bad. Window closes
 * go through the application dispatcher, and each method wraps its main work in a try block that
 * logs failures instead of rethrowing them.
 */
using CefSharp;
using CefSharp.Wpf;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map.UI.WinForm;
using CefExtensions = Intuit.Dalvevik.Map.UI.WinForm.CefWinExtensions;
using Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel;
using System;
using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.WPF
{
    public class JSBoundObject
    {
        private IWebBrowser Browser;
        private ECommerceView currentContext;
        private ECommerceViewModel myViewModel; 

        /// <summary>
        /// The window is kept only if it is an ECommerceView; otherwise the error is logged and
        /// currentContext stays null, which makes the close and phone-purchase methods return
        /// without doing anything.
        /// </summary>
        public JSBoundObject(Window context, IWebBrowser control, ECommerceViewModel myVM)
        {
            currentContext = context as ECommerceView;
            if (currentContext == null)
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "JSBoundObject: Context is not ECommerceView");
            }
            Browser = control;
            myViewModel = myVM;
        }

        public void ttax_ContinueOnlinePurchase()
        {
            try
            {
                // Without connectivity the purchase is not started; instead the view model's URI
                // is pointed at the presenter's error page URL.
                if (myViewModel.VerifyConnectivity("intuit.com"))
                {                   
                    LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Navigating to eCommerce purchase");
                    myViewModel.StartOnlinePurchase();
                }
                else
                {
                    LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Not connected to internet");
                    myViewModel.URI = new Uri(myViewModel.Presenter.NavigateErrorURL);
                }
            }
            catch(Exception ex)
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "Error on navigating to eCommerce purchase.\n" + ex.Message);
            }            
        }

        public void ttax_Close()
        {
            try
            {
                // A null context means the constructor was given a window that is not an
                // ECommerceView, so there is nothing to close.
                if (currentContext == null)
                {
                    return;
                }

                // Calls from page script may reach this object off the UI thread, and Window.Close
                // must run on the window's dispatcher thread; Invoke waits for the close before
                // the completion is logged.
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {                    
                    currentContext.Close();
                }));
                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "ttax_Close of interop completed");
            }
            catch(Exception ex)
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "Error on ttax_Close of interop.\n" + ex.Message);
            }
            
        }

        /// <summary>
        /// Unlike ttax_ContinueOnlinePurchase there is no connectivity check here; a failure is
        /// only logged.
        /// </summary>
        public void ttax_OnlineReentitle()
        {
            try
            {
                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Navigating to restore purchases");
                myViewModel.StartOnlineReentitlement();
            }
            catch(Exception ex)
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "Error on navigating to restore purchases.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Same steps as ttax_Close, reached from a different page control; only the log text
        /// differs.
        /// </summary>
        public void ttdDone()
        {
            try
            {
                if (currentContext == null)
                {
                    return;
                }
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    currentContext.Close();
                }));
                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "ttdDone of interop completed");
            }
            catch(Exception ex)
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "Error on ttdDone of interop.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Being async void, the page's call returns at the first await and the rest runs later;
        /// failures after that point surface only through the catch below.
        /// </summary>
        public async void ttax_CompletePhonePurchase()
        {
            if (currentContext == null)
            {
                return;
            }
            LoggerUtil.CloudLoggingInfo("ECommercePurchase", "ttax_CompletePhonePurchase of interop triggered");
            try
            {
                // Returns without any verification when GetDocument yields null.
                if (Browser.GetDocument() == null)
                {
                    return;
                }

                var htmlConfirmation2 = CefExtensions.GetElementById("ttax_ConfirmationInput2", Browser);
                // The second item is filled only when PhoneInfo holds at least two items, so index
                // 1 is in range; a one-item list skips this block entirely.
                if (htmlConfirmation2 != null && myViewModel.PhoneInfo != null && myViewModel.PhoneInfo.Items != null && myViewModel.PhoneInfo.Items.Count >= 2)
                {
                    // A null value leaves the item's existing confirmation number in place.
                    var attribute = await Browser.GetAttribute("ttax_ConfirmationInput2");
                    if (attribute != null)
                    {
                        myViewModel.PhoneInfo.Items[1].ConfirmationNumber = attribute;
                    }

                    // The element id is a fixed prefix plus the view model's selector id; for
                    // example, if it returns 3, the second item reads ttax_stateSelect2_3.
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

                // The first item uses the ids without the 2 suffix and needs only one item in the
                // list.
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
                // The flag is reset before the presenter runs, so if VerifyPhoneEntitlement
                // throws, it stays false rather than keeping the result of an earlier attempt.
                myViewModel.IsPhoneEntitlementSucceeded = false;
                myViewModel.IsPhoneEntitlementSucceeded = myViewModel.Presenter.VerifyPhoneEntitlement(myViewModel.PhoneInfo);
                // On success the window closes on the UI thread; on failure it stays open so the
                // numbers can be entered again.
                if (myViewModel.IsPhoneEntitlementSucceeded)
                {
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        currentContext.Close();
                    }));
                }
                else
                {
                    // With two or more items, the page functions confirmationInput1ToStatic and
                    // confirmationInput2ToStatic are called for each field whose item is marked
                    // Validated.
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
                    
                    // badNumber runs on every failed verification, even when the item count is
                    // below two.
                    Browser.ExecuteScriptAsync("window.badNumber();");
                }

                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "ttax_CompletePhonePurchase of interop completed");
            }
            catch (Exception ex)
            {
                // Exceptions, including those thrown after an await, are logged here and not
                // rethrown, since an async void method has no caller to receive them.
                LoggerUtil.CloudLoggingError("ECommercePurchaseOnCompletePhonePurchaseClick - Error on purchase by phone", ex);
            }
        }
    }
}
