/*
 * Drives an in-app purchase browser view. Initialize picks the first page (free state selection,
 * phone purchase or the e-commerce purchase page); StartOnlinePurchase and
 * StartOnlineReentitlement pick the others. Each of these sets the URI and raises URIUpdatedEvent
 * and a URI property change so the view navigates. The EntitlementPresenter given to the
 * constructor, or created by it, is the shared state behind Items, Response and every URL, so the
 * constructor's setup must run before any flow starts. Separate internal helpers post JSON to
 * order and entitlement verification endpoints, publish success or failure metrics through the
 * event mediator, and test host reachability with a DNS lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Analytics;
using Intuit.Dalvevik.Wte.Service.Analytics.ECommerce;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Pmcs;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Jalrato.Authorization;
using Intuit.Dalvevik.Wte.Service.Activation;
using Intuit.Dalvevik.Wte.Service.ProductConfiguration;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using System.Windows;
using Ioc = Intuit.Dalvevik.Map.Factory.Ioc;
using LoggerUtil = Intuit.Dalvevik.LoggerWindows.LoggerUtil;


using Intuit.Dalvevik.Map.Net;
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel
{   
    public class ECommerceViewModel : ViewModelBase
    {   
/// <summary>
/// Config keys for the endpoints read by the two GetEntitledProductDetails overloads; the Ordered
/// and Restored values tag their metrics by which overload ran.
/// </summary>
const string ORDER_VERIFICATION_ORCHESTRATION_ENDPOINT = "Endpoint.OrderVerificationOrchestration";
const string ENTITLEMENT_VERIFICATION_ORCHESTATION_ENDPOINT = "Endpoint.EntitlementVerificationOrchestration";
const string ENTITLED_TYPE_ORDERED = "Ordered";
const string ENTITLED_TYPE_RESTORED = "Restored";

PhoneInfo myPhoneInfo;
bool isPhoneEntitlementSucceeded;
EntitlementPresenter myEntitlementPresenter;
bool isPhonePurchaseScreen;
bool isPhoneChoiceScreen;
/// <summary>
/// Backing field for URI; the Start methods write it directly and raise the notifications
/// themselves at the end.
/// </summary>
Uri _uri;
/// <summary>
/// List of purchase page URLs, used to log the URIs and time spent on each,
/// valuable for monitoring how far the users get in the purchase process
/// </summary>
public IList<Uri> PurchasePageUrls { get; set; }

        /// <summary>
        /// Lazily creates a presenter if the field is null; both constructors assign one, so this
        /// normally returns the constructor's presenter.
        /// </summary>
        public EntitlementPresenter EntitlementPresenter
        {
            get
            {
                if (myEntitlementPresenter == null)
                {
                    myEntitlementPresenter = new EntitlementPresenter();
                }
                return myEntitlementPresenter;
            }
        }
/// <summary>
/// Returns state selector ID based on formset ID
/// </summary>
/// <returns>State selector ID</returns>
public string GetStateSelectorId()
{
    string formsetID = string.Empty;
    // If the tax data model service isn't registered, the formset ID stays empty and the overload
    // below returns an empty string.
    ITaxDataModelService modelService = Ioc.TryResolve<ITaxDataModelService>();

    if (modelService != null)
    {
        formsetID = modelService.FederalFormsetId;
    }

    return GetStateSelectorId(formsetID);
}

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
/// Event to notify the UI that the URL has been updated.
/// </summary>
public event EventHandler URIUpdatedEvent = delegate { };

/// <summary>
/// View model constructor.
/// </summary>
/// <param name="items">Collection of commerce items to be purchased.</param>
/// <param name="anEntitlementPresenter">Entitlement presenter that controls online purchase / download URL.</param>
public ECommerceViewModel(IList<ICommerceItem> items, EntitlementPresenter anEntitlementPresenter)
{      
    // A null presenter is replaced with a new one, so the rest of the class can use
    // myEntitlementPresenter without null checks.
    if (anEntitlementPresenter != null)
    {
        myEntitlementPresenter = anEntitlementPresenter;
    }
    else
    {
        myEntitlementPresenter = new EntitlementPresenter();
    }
    myEntitlementPresenter.SetFedFomId();
    // The timeout is copied once here; a later change on the presenter is not picked up.
    NavigationTimeoutInterval = EntitlementPresenter.EstoreNavigationTimeoutInterval;
    myEntitlementPresenter.Items = items;
}

/// <summary>
/// Initializes downloading.
/// </summary>
public void Initialize()
{ 
    // Branch order sets priority: a state download while the tax container opens goes straight to
    // purchase even if the free state or phone offer applies; otherwise free state wins over
    // phone, and purchase is the fallback.
    if (Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementPresenter.StateDownloadDuringTaxContainerOpen)
    {
        StartOnlinePurchase();
    }
    else if (myEntitlementPresenter.ShowFreeStateFlow)
    {
        // Assigning URI (not _uri) fires both notifications; UriKind.Absolute makes a relative or
        // malformed URL throw here.
        URI = new Uri(myEntitlementPresenter.FreeStateSelectionURL, UriKind.Absolute);
    }
    else if (myEntitlementPresenter.OfferPhonePurchase)
    {        
        URI = new Uri(myEntitlementPresenter.PhonePurchaseURL, UriKind.Absolute);
    }
    else
    {
        StartOnlinePurchase();
    }
    // The page list is created only here, so it is null until Initialize runs and is emptied on
    // every call.
    PurchasePageUrls = new List<Uri>();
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
                // Looks up the displayName entry of the formset info map keyed by the mct code;
                // returns empty when the service isn't registered.
                stateName = modelService.GetFormsetInfoMapValue("mct", stateMCTCode, "displayName");
            }
            return stateName;
        }
        /// <summary>
        /// View model constructor.
        /// </summary>
        /// <param name="items">Collection of commerce items to be purchased.</param>
        public ECommerceViewModel(IList<ICommerceItem> items)
            : this(items, null)
        {
        }

/// <summary>
/// Get/Set the URI the browser will connect to
/// </summary>
public Uri URI
{
    get
    {
        return (_uri);
    }

    set
    {
        // Fires URIUpdatedEvent before PropertyChanged, and both fire even when the new value
        // equals the old one.
        _uri = value;
        // The event starts with an empty delegate, so this check passes unless every handler is
        // removed.
        if (URIUpdatedEvent != null)
        {
            URIUpdatedEvent(this, new EventArgs());
        }
        OnPropertyChanged("URI");
    }
}

/// <summary>
/// Goes through the lazy EntitlementPresenter property, so it reads the same presenter the flows
/// use.
/// </summary>
public EntitlementResponse Response 
            { 
                get 
                {
                    return this.EntitlementPresenter.Response; 
                } 
            }

public EntitlementPresenter Presenter 
            {
                get
                {
                    return this.EntitlementPresenter;
                }
            }

        /// <summary>
        /// Set by the constructor from the presenter's estore timeout.
        /// </summary>
        public int NavigationTimeoutInterval { get; set; }

/// <summary>
/// Starts online purchase flow
/// </summary>
public void StartOnlinePurchase()
{
    // Builds a new item list in which each state or state e-file item with a non-empty StateId has
    // that ID changed from its mct code to the formset abbreviation. The same item objects are
    // changed, not copies.
    IList<ICommerceItem> commerceItems = new List<ICommerceItem>();
    ITaxDataModelService modelService = Ioc.Resolve<ITaxDataModelService>();
    foreach (ICommerceItem item in myEntitlementPresenter.Items)
    {
        StateItem stateItem = item as StateItem;
        // StateItem is tested first; an item of neither type, or with an empty StateId, passes
        // through unchanged.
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
    // Items are replaced before the purchase URL and the upgrade check read the presenter.
    myEntitlementPresenter.Items = commerceItems;

    // Written to the field so the notifications below are raised once, after the upgrade flow may
    // have run.
    this._uri = myEntitlementPresenter.ECommercePurchaseURL;


            // The upgrade flow runs only when the items form a product upgrade and the
            // upgradeLicenseContingency feature flag, which defaults to false, is off.
            bool upgradeLicenseContingency = Pmcs.Pmcs.FeatureState("upgradeLicenseContingency", false);
            if (EntitlementPresenter.IsProductUpgrade(myEntitlementPresenter.Items) && !upgradeLicenseContingency)
            {
                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Starting SKU upgrade purchase flow");
                HandleUpgradeFlow();
            }  

    // Raises PropertyChanged before URIUpdatedEvent, the reverse of the URI setter.
    OnPropertyChanged("URI");
    if (URIUpdatedEvent != null)
    {
        URIUpdatedEvent(this, new EventArgs());
    }
}

        /// <summary>
        /// Reads the license code from the product configuration service, asks
        /// EntitlementServiceClient for the latest edition for that license, and passes the
        /// returned SKU to HandleProductUpgrade. An empty license ID is logged but still sent to
        /// the lookup. An empty SKU is logged and nothing is upgraded.
        /// </summary>
        public void HandleUpgradeFlow()
        {
            string licenseId = "";
            var productConfigurationService = Ioc.TryResolve<IProductConfigurationService>();
            if (productConfigurationService != null)
            {
                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "HandleUpgradeFlow: Getting product config properties");
                licenseId = productConfigurationService.GetProductConfigProperties().licenseCode;
            }

            if (string.IsNullOrEmpty(licenseId))
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "HandleUpgradeFlow: licenseID is null or empty");
            }
            string upgradeTargetSku = EntitlementServiceClient.GetLatestEditionForLicense(licenseId);

            if (!string.IsNullOrEmpty(upgradeTargetSku))
            {                   
                var productConfigurationServiceExtension = Ioc.TryResolve<IProductConfigurationService>();
                if (productConfigurationServiceExtension != null)
                {
                    productConfigurationServiceExtension.HandleProductUpgrade(upgradeTargetSku);
                }
            }
            else
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "HandleUpgradeFlow: targetSku is null or empty");
                return;
            }

        }

        /// <summary>
        /// Restarts online purchase to re-entitle product. 
        /// </summary>
        public void StartOnlineReentitlement()
        {
            // The context is switched to re-entitlement before the restore URL is read;
            // notifications then follow the same order as in StartOnlinePurchase.
            myEntitlementPresenter.ContextSubType = TransactionSubType.Reentitlement;
            this._uri = new Uri(myEntitlementPresenter.ECommerceRestorePurchaseURL, UriKind.Absolute);

            OnPropertyChanged("URI");
            if (URIUpdatedEvent != null)
            {
                URIUpdatedEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Gets the Alternate Entitlement Credential
        /// </summary>
        internal string GetAlternateEntitlementCredential()
        {
            // Purchases involving state e-file, audit defense, both of them, or TTLive use the
            // active tax return project's ID; all others use the machine ID. The project case
            // returns empty if the service or active project is missing.
            string entitlementCredential = string.Empty;
            if (EntitlementPresenter.IsStateEfile(myEntitlementPresenter.Items) ||
                EntitlementPresenter.IsAuditDefense(myEntitlementPresenter.Items) ||
                EntitlementPresenter.IsStateEfileAndAuditDefense(myEntitlementPresenter.Items) ||
                EntitlementPresenter.IsTTLive(myEntitlementPresenter.Items))
            {
                var service = Ioc.TryResolve<ITaxDataModelService>();
                if (service != null && service.ActiveTaxReturnProject != null)
                {
                    entitlementCredential = service.ActiveTaxReturnProject.Id;
                }
            }
            else
            {
                entitlementCredential = EntitlementService.Instance.MachineId;
            }
           
            return entitlementCredential;
        }

        /// <summary>
        /// Gets the State selector ID from the current Formset ID.
        /// </summary>
        /// <param name="formsetId">The formset id</param>
        /// <returns>state selector ID</returns>
        internal string GetStateSelectorId(string formsetId)
        {
            // Order matters: US1120S is tested before US1120 because any ID containing US1120S
            // also contains US1120, so such an ID yields 1120S. A null, empty or unmatched formset
            // ID yields an empty string.
            string stateSelectorId = string.Empty;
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

        /// <summary>
        /// Posts the account and machine IDs as JSON to the order verification endpoint. A fresh
        /// GUID is sent as the intuit_tid header and passed to the metric, so the request and its
        /// metric share one ID. An empty or whitespace response records a failure metric and
        /// returns null; otherwise the JSON is deserialized into OrderResponse.
        /// </summary>
        internal OrderResponse GetEntitledProductDetails(string orderID,
            string accountID, string machineID)
        {
            string requestUUId = Guid.NewGuid().ToString();
            Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, ORDER_VERIFICATION_ORCHESTRATION_ENDPOINT);
            if (endpoint != null)
            {
                // The configured address is a format string; its {0} is replaced by the order ID.
                endpoint.Address = string.Format(endpoint.Address, orderID);
            }
            // The API key falls back to an empty string when the config entry is missing.
            string apiKey = ConfigManager.GetString(ConfigConst.WntaConfiguration, "OrchestrationService.AuthKey", string.Empty);
            OrderDetailsRequest requestBody = new OrderDetailsRequest();
            requestBody.accountID = accountID;
            requestBody.machineID = machineID;
            endpoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders() { ContentType = "application/json" };
            string postBody = JsonConvert.SerializeObject(requestBody);
            endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_locale:en_US");
            endpoint.BasicHttpBinding.CustomHeadersList.Add(string.Format("intuit_tid:{0}", requestUUId));
            // The key goes into an Authorization header with version 1.0.
            endpoint.BasicHttpBinding.CustomHeadersList.Add(string.Format("Authorization:Intuit_APIKey intuit_apikey = {0}, intuit_apikey_version = 1.0", apiKey));
            var webRequest = Ioc.TryResolve<IWebResponse>();
            string response = webRequest.GetPostResponse(endpoint, postBody, System.Text.Encoding.UTF8);
            if (string.IsNullOrWhiteSpace(response))
            {
                SendEcommerceEntitledProductMetrics(false, ENTITLED_TYPE_ORDERED, requestUUId);
                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Get Entitled Product Details by OrderID is failed");
                return null;
            }
            SendEcommerceEntitledProductMetrics(true, ENTITLED_TYPE_ORDERED, requestUUId);
            return JsonConvert.DeserializeObject<OrderResponse>(response);
        }

        /// <summary>
        /// Works like the order-ID overload, but posts the caller's request object to the
        /// entitlement verification endpoint with no address substitution, and tags its metrics as
        /// Restored.
        /// </summary>
        internal OrderResponse GetEntitledProductDetails(EntitledProductDetailsRequest requestBody)
        {
            string requestUUId = Guid.NewGuid().ToString();
            Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, ENTITLEMENT_VERIFICATION_ORCHESTATION_ENDPOINT);
            string apiKey = ConfigManager.GetString(ConfigConst.WntaConfiguration, "OrchestrationService.AuthKey", string.Empty);

            string postBody = JsonConvert.SerializeObject(requestBody);
            endpoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders() { ContentType = "application/json" };
            endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_locale:en_US");
            endpoint.BasicHttpBinding.CustomHeadersList.Add(string.Format("intuit_tid:{0}", requestUUId));
            endpoint.BasicHttpBinding.CustomHeadersList.Add(string.Format("Authorization:Intuit_APIKey intuit_apikey = {0}, intuit_apikey_version = 1.0", apiKey));

            var webRequest = Ioc.TryResolve<IWebResponse>();
            string response = webRequest.GetPostResponse(endpoint, postBody, System.Text.Encoding.UTF8);
            if (string.IsNullOrWhiteSpace(response))
            {
                SendEcommerceEntitledProductMetrics(false, ENTITLED_TYPE_RESTORED, requestUUId);

                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Get Entitled Product Details by EntitledProductIDs is failed");
                return null;
            }
            SendEcommerceEntitledProductMetrics(true, ENTITLED_TYPE_RESTORED, requestUUId);
            return JsonConvert.DeserializeObject<OrderResponse>(response);
        }

        internal void SendEcommerceEntitledProductMetrics(bool isSuccessful, string entitledSource, string tid)
        {
            // The flag picks the Success or Failure enum name; the tid and source let the metric
            // be matched to its request.
            var metricsObj = new ECommerceOrderValidated()
            {
                Result = (isSuccessful ? ECommerceOrderValidationStatus.Success.ToString()
                        : ECommerceOrderValidationStatus.Failure.ToString()),
                intuit_tid = tid,
                EntitledSource = entitledSource
            };
            SendMetricsEvent(metricsObj);
        }

        internal void SendECommerceOrderPlacedMetrics(bool isSuccessful)
        {
            var metricsObj = new ECommerceOrderPlaced()
            {
                Result = (isSuccessful ? ECommerceOrderStatus.Success.ToString()
                        : ECommerceOrderStatus.Failure.ToString())
            };
            SendMetricsEvent(metricsObj);
        }

        private void SendMetricsEvent(ApplicationMetrics metricsObj)
        {
            // Published with a null sender and SendToSplunk set to true.
            EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Map.ImprovedMetricsAggregatorEventArgs(metricsObj) { SendToSplunk = true });
        }

        /// <summary>
        /// Treats the host as reachable when DNS returns at least one address; any exception,
        /// socket errors included, gives false. Only name resolution is checked, no connection is
        /// opened.
        /// </summary>
        internal bool VerifyConnectivity(string hostName)
        {
            bool hasInternetHostConnection = false;
            try
            {
                System.Net.IPAddress[] ips = System.Net.Dns.GetHostAddresses(hostName);
                hasInternetHostConnection = (ips != null && ips.Any());
            }
            catch (System.Net.Sockets.SocketException)
            {
                hasInternetHostConnection = false;
            }
            catch (Exception)
            {
                hasInternetHostConnection = false;
            }

            return hasInternetHostConnection;
        }
    }
}
