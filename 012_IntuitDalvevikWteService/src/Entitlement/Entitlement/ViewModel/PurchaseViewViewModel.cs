using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Ioc = Intuit.Dalvevik.Map.Factory.Ioc;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.ProductConfiguration;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel
{
    /// <summary>
    /// View model for the posted-form purchase page; the purchase or history body and the
    /// content-type header go to the host through SetUploadBytesAndExtraHeaders.
    /// </summary>
    public class PurchaseViewViewModel : ViewModelBase
    {       
        EntitlementPresenter myEntitlementPresenter;
        PhoneInfo myPhoneInfo;
        bool isPhoneEntitlementSucceeded;
        /// <summary>
        /// Sets the uploadBytes and extraHeaders.
        /// </summary>
        public Action<byte[], Dictionary<string, string>> SetUploadBytesAndExtraHeaders;
        /// <summary>
        /// List of purchase page URLs, used to log the URIs and time spent on each,
        /// valuable for monitoring how far the users get in the purchase process
        /// </summary>
        public IList<Uri> PurchasePageUrls { get; set; }
        Uri _uri;

        /// <summary>
        /// Get/Set URI
        /// </summary>
        public Uri URI
        {
            get
            {
                return (_uri);
            }

            set
            {
                _uri = value;
                OnPropertyChanged("URI");
            }
        }

        /// <summary>
        /// Gets Content Type Header.
        /// </summary>
        public string ContentTypeHeader
        {
            get
            {
                if (myEntitlementPresenter == null)
                {
                    return string.Empty;
                }
                return myEntitlementPresenter.ContentTypeHeader;
            }
        }

        byte[] myPurchasePostData;
        /// <summary>
        /// Gets the Purchase Post Data.
        /// </summary>
        public byte[] PurchasePostData
        {
            get
            {
                return (myPurchasePostData);
            }
            private set
            {
                myPurchasePostData = value;
            }
        }

        /// <summary>
        /// Get/Set the flag to check whether the Ignore response check needs to be Skipped or not.
        /// </summary>
        public bool IsIgnoreResponseChecked { get; set; }

        /// <summary>
        /// Flag indicating that phone purchase entitlement succeeded
        /// </summary>
        public bool IsPhoneEntitlementSucceeded
        {
            get
            {
                return (isPhoneEntitlementSucceeded);
            }

            set
            {
                isPhoneEntitlementSucceeded = value;
            }
        }

        bool isPhonePurchaseScreen;
        /// <summary>
        /// Flag indicating that phone purchase screen is displayed.
        /// </summary>
        public bool IsPhonePurchaseScreen
        {
            get
            {
                return (isPhonePurchaseScreen);
            }

            set
            {
                isPhonePurchaseScreen = value;
            }
        }

        bool isPhoneChoiceScreen;
        /// <summary>
        /// Flag indicating that phone choice screen is displayed.
        /// </summary>
        public bool IsPhoneChoiceScreen
        {
            get
            {
                return isPhoneChoiceScreen;
            }

            set
            {
                isPhoneChoiceScreen = value;
            }
        }

        /// <summary>
        /// Phone info
        /// </summary>
        public PhoneInfo PhoneInfo
        {
            get
            {
                return (myPhoneInfo);
            }

            set
            {
                myPhoneInfo = value;
            }
        }

        /// <summary>
        /// Navigation timeout interval in milliseconds, if zero use the default value
        /// </summary>
        public int NavigationTimeoutInterval { get; set; }

        /// <summary>
        /// If set to true the UseTransition property of the ProgessUI will be set to true 
        /// (allowing the appliction to start the transition)
        /// </summary>
        public bool UseTransition { get; set; }

        /// <summary>
        /// Gets the ProgressEventArgs
        /// </summary>
        public ProgressEventArgs GetProgressEventArgs
        {
            get
            {
                ProgressEventArgs progressArgs = new ProgressEventArgs("payment", "Loading... Please Wait", true)
                {
                    CanCancel = false
                };
                return progressArgs;
            }
        }

        public EntitlementResponse Response
        {
            get
            {
                return myEntitlementPresenter.Response;
            }
        }

        public EntitlementPresenter Presenter
        {
            get
            {
                return this.myEntitlementPresenter;
            }
        }

        /// <summary>
        /// View model constructor.
        /// </summary>
        /// <param name="items">Collection of commerce items to be purchased.</param>
        /// <param name="anEntitlementPresenter">Entitlement presenter that controls online purchase / download URL.</param>
        /// <param name="setUploadBytesAndExtra">Method to set the uploadBytes and extraHeaders.</param>
        public PurchaseViewViewModel(IList<ICommerceItem> items, EntitlementPresenter anEntitlementPresenter, Action<byte[], Dictionary<string, string>> setUploadBytesAndExtra)
        {
            // Subscribes the callback before anything else so that later purchase steps can push
            // post data to it; a null callback leaves the delegate unset.
            SetUploadBytesAndExtraHeaders += setUploadBytesAndExtra;
            if (anEntitlementPresenter != null)
            {
                myEntitlementPresenter = anEntitlementPresenter;
            }
            else
            {
                myEntitlementPresenter = new EntitlementPresenter();
            }
            // Runs SetFedFomId after Items is assigned, the opposite order from
            // ECommerceViewModel.
            NavigationTimeoutInterval = EntitlementPresenter.EstoreNavigationTimeoutInterval;
            myEntitlementPresenter.Items = items;
            myEntitlementPresenter.SetFedFomId();
        }

        /// <summary>
        /// Initializes downloading.
        /// </summary>
        public void Initialize()
        {
            if (EntitlementPresenter.StateDownloadDuringTaxContainerOpen)
            {
                StartOnlinePurchase();
            }
            else if (myEntitlementPresenter.ShowFreeStateFlow)
            {
                // The free-state and phone pages are loaded without a body, so any post data left
                // over is cleared.
                PurchasePostData = null;
                URI = new Uri(myEntitlementPresenter.FreeStateSelectionURL, UriKind.Absolute);
            }
            else if (myEntitlementPresenter.OfferPhonePurchase)
            {
                PurchasePostData = null;
                URI = new Uri(myEntitlementPresenter.PhonePurchaseURL, UriKind.Absolute);
            }
            else
            {
                StartOnlinePurchase();
            }
            PurchasePageUrls = new List<Uri>();
        }

        /// <summary>
        /// View model constructor.
        /// </summary>
        /// <param name="items">Collection of commerce items to be purchased.</param>
        public PurchaseViewViewModel(IList<ICommerceItem> items, Action<byte[], Dictionary<string, string>> setUploadBytesAndExtra)
            : this(items, null, setUploadBytesAndExtra)
        {
        }

        /// <summary>
        /// Starts online purchase flow
        /// </summary>
        public void StartOnlinePurchase()
        {
            IList<ICommerceItem> commerceItems = new List<ICommerceItem>();
            ITaxDataModelService modelService = Ioc.Resolve<ITaxDataModelService>();
            foreach (ICommerceItem item in myEntitlementPresenter.Items)
            {
                StateItem stateItem = item as StateItem;
                if (stateItem != null && !String.IsNullOrEmpty(stateItem.StateId))
                {
                    stateItem.StateId = modelService.GetFormsetInfoMapValue("mct", stateItem.StateId, "abbreviation");
                    commerceItems.Add(stateItem);
                }
                else
                {
                    StateEFileItem stateEFileItem = item as StateEFileItem;
                    if (stateEFileItem != null && !String.IsNullOrEmpty(stateEFileItem.StateId))
                    {
                        stateEFileItem.StateId = modelService.GetFormsetInfoMapValue("mct", stateEFileItem.StateId, "abbreviation");
                        commerceItems.Add(stateEFileItem);
                    }
                    else
                    {
                        commerceItems.Add(item);
                    }
                }
            }
            myEntitlementPresenter.Items = commerceItems;

            // The field is written so the host gets the body and headers before the single
            // PropertyChanged at the end.
            this._uri = new Uri(myEntitlementPresenter.PurchaseURL, UriKind.Absolute);
            PurchasePostData = myEntitlementPresenter.PurchasePostData();
            if (SetUploadBytesAndExtraHeaders != null)
            {
                Dictionary<string, string> extraHeaders = new Dictionary<string, string>();
                // A header with no colon is dropped; a value that contains colons keeps only the
                // part between the first two.
                string[] splittedStr = ContentTypeHeader.Split(':');
                if (splittedStr != null && splittedStr.Length > 1)
                {
                    extraHeaders.Add(splittedStr[0], splittedStr[1]);
                }
                SetUploadBytesAndExtraHeaders.Invoke(PurchasePostData, extraHeaders);
            }
            OnPropertyChanged("URI");
        }

        /// <summary>
        /// Returns state selector ID based on formset ID
        /// </summary>
        /// <returns>State selector ID</returns>
        public string GetStateSelectorId()
        {
            string formsetID = string.Empty;
            ITaxDataModelService modelService = Ioc.TryResolve<ITaxDataModelService>();

            if (modelService != null)
            {
                formsetID = modelService.FederalFormsetId;
            }

            return GetStateSelectorId(formsetID);
        }

        /// <summary>
        /// Returns state name based on state MCT code.
        /// </summary>
        /// <param name="stateMCTCode">state selector id</param>
        /// <returns>state name</returns>
        public string StateName(string stateMCTCode)
        {
            string stateName = string.Empty;
            ITaxDataModelService modelService = Ioc.TryResolve<ITaxDataModelService>();
            if (modelService != null)
            {
                stateName = modelService.GetFormsetInfoMapValue("mct", stateMCTCode, "displayName");
            }
            return stateName;
        }

        /// <summary>
        /// Restarts online purchase to re-entitle product. 
        /// </summary>
        public void StartOnlineReentitlement()
        {
            myEntitlementPresenter.ContextSubType = TransactionSubType.Reentitlement;
            // Re-entitlement posts history data to the order history URL rather than loading a
            // restore page.
            this._uri = new Uri(myEntitlementPresenter.OrderHistoryURL, UriKind.Absolute);
            PurchasePostData = myEntitlementPresenter.HistoryPostData();
            if (SetUploadBytesAndExtraHeaders != null)
            {
                Dictionary<string, string> extraHeaders = new Dictionary<string, string>();
                string[] splittedStr = ContentTypeHeader.Split(':');
                if (splittedStr != null && splittedStr.Length > 1)
                {
                    extraHeaders.Add(splittedStr[0], splittedStr[1]);
                }
                SetUploadBytesAndExtraHeaders.Invoke(PurchasePostData, extraHeaders);
            }
            OnPropertyChanged("URI");
        }

        internal bool IsAuditDefensePurchase()
        {
            bool isAuditDefensePurchase = false;
            // Returns false when Items is null or holds no audit defense item.
            if (myEntitlementPresenter.Items != null)
            {
                isAuditDefensePurchase = myEntitlementPresenter.Items.Any(item => item.GetProductType == ProductType.AuditDefense);
            }
            return isAuditDefensePurchase;
        }

        internal void SendPurchaseFlowMetrics(string paymentMethod)
        {
            // Throws if Initialize has not run, because PurchasePageUrls is still null; when the
            // list is empty, nothing is published.
            if (PurchasePageUrls.Count > 0)
            {
                StringBuilder sb = new StringBuilder();

                // remove all the query params from the URIs visited, no PII (just tracking numbers)
                // or sensitive data should ever be there, but just in case cheap insurance
                foreach (Uri purchasePath in PurchasePageUrls)
                {
                    int queryStarts = purchasePath.AbsoluteUri.IndexOf('?');
                    string url = queryStarts > 0 ? purchasePath.AbsoluteUri.Substring(0, queryStarts) : purchasePath.AbsoluteUri;
                    sb.Append(url).AppendLine();
                }

                AuditDefensePurchaseFlowEventArgs eventArgs = new AuditDefensePurchaseFlowEventArgs 
                { 
                    PurchasePagesVisited = sb.ToString(), 
                    PaymentMethod = paymentMethod 
                };
                EventMediator.Publish(AuditDefense.PurchaseFlowEvent, this, eventArgs);
            }
        }
        
        /// <summary>
        /// Gets the State selector ID from the current Formset ID.
        /// </summary>
        /// <param name="formsetId">The formset id</param>
        /// <returns>state selector ID</returns>
        internal string GetStateSelectorId(string formsetId)
        {
            string stateSelectorId = string.Empty;
            // Same ordered substring checks as in ECommerceViewModel: US1120S must be tested
            // before US1120.
            if (!String.IsNullOrEmpty(formsetId))
            {
                // for US completed 
                if (formsetId.Contains("US1040"))
                {
                    stateSelectorId = "1040";
                }
                else if (formsetId.Contains("US1065"))
                {
                    stateSelectorId = "1065";
                }
                else if (formsetId.Contains("US1120S"))
                {
                    stateSelectorId = "1120S";
                }
                else if (formsetId.Contains("US1120"))
                {
                    stateSelectorId = "1120";
                }
                else if (formsetId.Contains("US1041"))
                {
                    stateSelectorId = "1041";
                }
            }
            return stateSelectorId;
        }

        #region RelayCommands

        RelayCommand myReportFreeStateCommand;
        RelayCommand myReportEFileCommand;

        /// <summary>
        ///  Grants the free state entitlement when requested from the WebView
        /// </summary>
        public RelayCommand ReportFreeStateCommand
        {
            get
            {
                if (myReportFreeStateCommand == null)
                    myReportFreeStateCommand = new RelayCommand(() => ExecuteReportFreeStateCommand());

                return myReportFreeStateCommand;
            }
        }

        private void ExecuteReportFreeStateCommand()
        {
            // Resolve is used, so the null check only helps if resolution can return null instead
            // of throwing.
            IEntitlementService entitlementService = Ioc.Resolve<IEntitlementService>();
            if (entitlementService != null)
                entitlementService.GrantFreeStateEntitlement("S2023ZCA");
        }

        /// <summary>
        ///  Receive e-file metrics from the WebView
        /// </summary>
        public RelayCommand ReportEFileCommand
        {
            get
            {
                if (myReportEFileCommand == null)
                    myReportEFileCommand = new RelayCommand(() => ExecuteReportEFileCommand());

                return myReportEFileCommand;
            }
        }

        private void ExecuteReportEFileCommand()
        {
            // Records the filing as a free preparation type.
            EntitlementService.Instance.TrackFiling(PrepType.Free);
        }

        #endregion
    }
}
