/*
 * Runs the refund-transfer purchase flow for the running return. It builds a cart request from the
 * product configuration and the states chosen for e-filing, posts it to a configured orchestration
 * endpoint, and may add a discount voucher to the new cart. It then places the order against that
 * cart and writes the returned order and fee values into form fields. The one shared instance
 * holds cartID, accountID and orderNumber between calls; createRefundTransferCart must succeed
 * before placeRefundTransferOrder can do anything, and resetLocalCache clears that state. Each
 * HTTP call serializes its body to JSON, adds a locale header and a fresh GUID request id, posts
 * as UTF-8 and publishes a metrics event describing the result.
 */
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Service.Activation;
using Intuit.Dalvevik.Wte.Service.Analytics;
using Intuit.Dalvevik.Wte.Service.Analytics.ECommerce;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.ProductConfiguration;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Single shared object reached through Instance; the cart, account and order values kept on it
    /// are what link cart creation, order placement, cancellation and their metrics.
    /// </summary>
    public class RefundTransferService : IRefundTransferService
    {

        private enum FlowType
        {
            CreateCart,
            PlaceOrder
        }

        /// <summary>
        /// Outcome tag for the metrics events; its ToString text ("Failed" or "Success") is what
        /// ends up in the Result field.
        /// </summary>
        private enum StatusType
        {
            Failed,
            Success
        }

        /// <summary>
        /// Private so that Instance is the only way to get an object, keeping one set of cart and
        /// order values.
        /// </summary>
        private RefundTransferService()
        {

        }

        #region private vars
        /// <summary>
        /// Keys looked up in the product URL configuration through EndpointBuilder; the
        /// place-order, cancel and voucher addresses are format strings that take a cart id or an
        /// order number.
        /// </summary>
        private const string CREATE_CART_RT_ORCHESTRATION_ENDPOINT = "Endpoint.CreateRefundTransferCartOrchestration";
        /// <summary>
        /// Instance field rather than const, but used the same way as the endpoint keys above: only
        /// AddDiscountVoucher reads it.
        /// </summary>
        private readonly string AddVoucherRequestEndpointKey = "Endpoint.AddVoucherRequest";
        private const string RT_PLACE_ORDER_ORCHESTRATION_ENDPOINT = "Endpoint.RefundTransferPlaceOrderOrchestration";
        private const string RT_CANCEL_ORDER_ORCHESTRATION_ENDPOINT = "Endpoint.RefundTransferCancelOrderOrchestration";
        /// <summary>
        /// Form ids used with the tax data model; FINFOWKS supplies the fallback contact details,
        /// and FEFETX2 receives the order results.
        /// </summary>
        private const string FORMID_FINFOWKS = "FINFOWKS";
        private const string FORMID_FEFETX2 = "FEFETX2";
        /// <summary>
        /// Fields of FEFETX2 that setRefundTransferFormFields fills and
        /// resetRefundTranferFormFields clears; both methods must be kept to the same set.
        /// </summary>
        private const string FIELDID_ICP_ORDER_NO = "ICPORDR";
        private const string FIELDID_ACCOUNT_ID = "ICPCUSID";
        private const string FIELDID_TOTAL_SALES_TAX = "PERTXP";
        private const string FIELDID_FED_AND_STATE_FEES_PLUS_SALES_TAX = "PERPOST1";
        private const string FIELDID_RT_FEE_PLUS_SALES_TAX = "PERPOST3";
        private const string FIELDID_FED_AND_STATE_FEES = "PERSEFFT";
        private const string FIELDID_IS_GUEST_SHOPPER = "GUESTSHP";
        private const string SERVER_DOWN = "404";
        private const string FORMID_FEFHDSUM = "FEFHDSUM";
        private const string FORMID_FEFHBPWK = "FEFHBPWK";
        /// <summary>
        /// Field on FEFHBPWK read by isRTFeeApplicable to decide whether the refund-transfer fee
        /// applies.
        /// </summary>
        private const string FORMFIELD_USE_RT = "RTFEE";
        /// <summary>
        /// Contact fields read by getUserPersonalInfo; EMAIL is read from FEFHDSUM and the others
        /// from FINFOWKS.
        /// </summary>
        private const string FORMFIELD_ADDRESS = "USADDR";
        private const string FORMFIELD_APT = "USAPT";
        private const string FORMFIELD_CITY = "USCITY";
        private const string FORMFIELD_STATE = "ST";
        private const string FORMFIELD_ZIP = "ZIP";
        private const string FORMFIELD_FIRST_NAME = "TFN";
        private const string FORMFIELD_LAST_NAME = "TLN";
        private const string FORMFIELD_PHONE = "TPHO";
        private const string FORMFIELD_EMAIL = "EMAIL";
        /// <summary>
        /// Constant always written into the guest shopper field; it does not come from the order
        /// response.
        /// </summary>
        private const string FIELDID_GUEST_SHOPPER_VALUE = "X";
        /// <summary>
        /// Boolean in the Wnta configuration; when it is missing it reads as false and
        /// isPayWithRefundTransfer returns false.
        /// </summary>
        private const string RTOptionApplicableKey = "Intuit.Dalvevik.Wte.Service.Entitlement.RefundTransferService.RefundTransferOptionApplicable";
        private const string Platform_Win = "win";
        private const string Default_Country = "US";
        /// <summary>
        /// Both values are fixed fields of the cancel-order request body.
        /// </summary>
        private const string AppType_TTD = "TTD";
        private const string TRUE = "true";

        /// <summary>
        /// Created lazily by Instance on first access.
        /// </summary>
        private static RefundTransferService instance = null;
        #endregion

        #region Public properties
        /// <summary>
        /// Set from the create-cart response and used as the format argument of the place-order and
        /// add-voucher endpoint addresses.
        /// </summary>
        public string cartID { get; private set; }
        public string accountID { get; private set; }
        public string orderNumber { get; private set; }
        /// <summary>
        /// Both ids must be non-blank. For example, a cart response with a CartId but a blank
        /// accountId leaves this false, so placeRefundTransferOrder returns null without calling
        /// the service.
        /// </summary>
        public bool isCartCreated
        {
            get
            {
                return !string.IsNullOrWhiteSpace(cartID) && !string.IsNullOrWhiteSpace(accountID);
            }
        }
        /// <summary>
        /// Each is set to NotFound when its call starts and replaced by the HTTP status once a
        /// response arrives, so NotFound can also mean the request never completed.
        /// </summary>
        public HttpStatusCode createCartStatusCode { get; private set; }
        public HttpStatusCode placeOrderStatusCode { get; private set; }

        /// <summary>
        /// Lazy creation on first read; the same object is returned afterwards.
        /// </summary>
        public static RefundTransferService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RefundTransferService();
                }

                return instance;
            }
        } 
        #endregion

        #region Public methods
        /// <summary>
        /// Returns true only when the cart service answered OK with a body; on success the cart and
        /// account ids are stored for the place-order step.
        /// </summary>
        public bool createRefundTransferCart()
        {
            CreateRefundTransferCartResponse createCartResponse = null;

            //Creating request object
            CreateRefundTransferCartRequest createCartRequest = null;
            // May be null when a required service cannot be resolved, or partly filled after an
            // exception; both createRTCart and the metrics method still run with it.
            createCartRequest = buildCartRequest();

            //create cart with RT products
            createCartResponse = createRTCart(createCartRequest);

            // createRTCart returns null for an empty body, a non-OK status or an exception, so
            // this branch covers every failed call and records a Failed metrics event.
            if (createCartResponse == null || !createCartStatusCode.Equals(HttpStatusCode.OK))
            {
                LoggerUtil.CloudLoggingError("ECommerceRTPurchase", "Refund Transfer create cart API call has failed.");
                SendRTCreateCartMetrics(createCartRequest, createCartResponse, StatusType.Failed);
                return false;
            }
            
            //setting response object properties to helper properties.
            cartID = createCartResponse.CartId;
            accountID = createCartResponse.accountId;
            // The voucher is added only when the entitlement service resolves and reports the
            // voucher valid; AddDiscountVoucher logs its own failures and never changes this
            // method's true result.
            IEntitlementService entitlementService = Ioc.TryResolve<IEntitlementService>();
            if (entitlementService != null && entitlementService.IsVoucherValidForDiscount())
            {
                LoggerUtil.CloudLoggingInfo("ECommerceRTPurchase", "Adding discount voucher in Refund Transfer cart.");
                AddDiscountVoucher(cartID, accountID);
            }
            SendRTCreateCartMetrics(createCartRequest, createCartResponse, StatusType.Success);
            return true;
        }

        /// <summary>
        /// Public entry for the second step; returns the deserialized order response, or null when
        /// no cart exists or the call fails.
        /// </summary>
        public PlaceRefundTramsferOrderResponse placeRefundTransferOrder()
        {

            // Without both cart and account ids there is nothing to order against, so no request
            // is built.
            if (!isCartCreated)
            {
                return null;
            }

            PlaceRefundTramsferOrderResponse placeOrderResponse = null;

            //Creating request object
            PlaceRefundTramsferOrderRequest placeRefundTramsferOrderRequest = null;
            placeRefundTramsferOrderRequest = buildPlaceOrderRequest();

            //Call API for place RT order
            placeOrderResponse = placeRefundTransferOrder(placeRefundTramsferOrderRequest);

            // The private overload has already cleared the cached ids on its failure paths, so a
            // new cart is needed before retrying.
            if (placeOrderResponse == null || !placeOrderStatusCode.Equals(HttpStatusCode.OK))
            {
                LoggerUtil.CloudLoggingError("ECommerceRTPurchase", "Refund Transfer place order API call has failed.");
                SendRTPlaceOrderMetrics(placeRefundTramsferOrderRequest, placeOrderResponse, StatusType.Failed.ToString());
                return null;
            }
            
            //Setting voucher discount in forms this needs to be called just once after second add voucher or after first RT cart/order.
            EasyStepActions.SetVoucherDiscountInFormsFields();

            SendRTPlaceOrderMetrics(placeRefundTramsferOrderRequest, placeOrderResponse, StatusType.Success.ToString());
            // Kept so the cancel metrics can hash it; it is blank when the service omitted the
            // order number.
            orderNumber = placeOrderResponse.orderNumber;
            return placeOrderResponse;
        }

        /// <summary>
        /// Copies seven values from the order response into FEFETX2 at index 0. A null response or
        /// a failing write is caught and logged, and any fields written before the failure stay
        /// set.
        /// </summary>
        public void setRefundTransferFormFields(PlaceRefundTramsferOrderResponse response)
        {
            try
            {
                ITaxDataModelService taxData = Ioc.TryResolve<ITaxDataModelService>();
                if (taxData == null)
                {
                    return;
                }

                taxData.SetFormFieldValue(FORMID_FEFETX2, FIELDID_ICP_ORDER_NO, 0, response.orderNumber);
                taxData.SetFormFieldValue(FORMID_FEFETX2, FIELDID_ACCOUNT_ID, 0, response.accountId);
                // The guest-shopper flag is always the fixed constant and does not depend on the
                // response.
                taxData.SetFormFieldValue(FORMID_FEFETX2, FIELDID_IS_GUEST_SHOPPER, 0, FIELDID_GUEST_SHOPPER_VALUE);
                taxData.SetFormFieldValue(FORMID_FEFETX2, FIELDID_TOTAL_SALES_TAX, 0, response.totalSalesTax);
                taxData.SetFormFieldValue(FORMID_FEFETX2, FIELDID_FED_AND_STATE_FEES_PLUS_SALES_TAX, 0, response.fedFeeAndSalesTax);
                taxData.SetFormFieldValue(FORMID_FEFETX2, FIELDID_RT_FEE_PLUS_SALES_TAX, 0, response.rtFeeAndSalesTax);
                taxData.SetFormFieldValue(FORMID_FEFETX2, FIELDID_FED_AND_STATE_FEES, 0, response.fedAndStateFees);
                LoggerUtil.CloudLoggingInfo("ECommerceRTPurchase", "Refund Transfer form fields are set using ICP response successfully");
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("ECommerceRTPurchase", "Error occured while setting RT form fields with response received from ICP." + "Error message is : " + ex.Message);
            }

        }

        /// <summary>
        /// Mirror of setRefundTransferFormFields: the same seven fields are set to null, and errors
        /// are only logged.
        /// </summary>
        public void resetRefundTranferFormFields()
        {
            try
            {
                ITaxDataModelService taxData = Ioc.TryResolve<ITaxDataModelService>();
                if (taxData == null)
                {
                    return;
                }

                taxData.SetFormFieldValue(FORMID_FEFETX2, FIELDID_ICP_ORDER_NO, 0, null);
                taxData.SetFormFieldValue(FORMID_FEFETX2, FIELDID_ACCOUNT_ID, 0, null);
                taxData.SetFormFieldValue(FORMID_FEFETX2, FIELDID_IS_GUEST_SHOPPER, 0, null);
                taxData.SetFormFieldValue(FORMID_FEFETX2, FIELDID_TOTAL_SALES_TAX, 0, null);
                taxData.SetFormFieldValue(FORMID_FEFETX2, FIELDID_FED_AND_STATE_FEES_PLUS_SALES_TAX, 0, null);
                taxData.SetFormFieldValue(FORMID_FEFETX2, FIELDID_RT_FEE_PLUS_SALES_TAX, 0, null);
                taxData.SetFormFieldValue(FORMID_FEFETX2, FIELDID_FED_AND_STATE_FEES, 0, null);
                LoggerUtil.CloudLoggingInfo("ECommerceRTPurchase", "Refund Transfer form fields are reset successfully");
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("ECommerceRTPurchase", "Error occured while resetting RT form fields. " + "Error message is : " + ex.Message);
            }

        }

        /// <summary>
        /// Cancels the given order. Only a blank response body counts as failure, and the HTTP
        /// status is reported to metrics but not checked; the cached ids and form fields are
        /// cleared whatever the outcome.
        /// </summary>
        public void cancelRefundTransferOrder(string orderNumber, string cancelReason, string cancelDescription)
        {
            WebResult webResult = null;
            // Generated once per call and sent as the request-id header, so the log lines below
            // can be matched to the server call.
            string intuitRequestID = Guid.NewGuid().ToString();

            try
            {
                Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, RT_CANCEL_ORDER_ORCHESTRATION_ENDPOINT);

                if (endpoint != null)
                {
                    // The order number fills the placeholder in the configured cancel address.
                    endpoint.Address = string.Format(endpoint.Address, orderNumber);
                }

                string key = ConfigManager.GetString(ConfigConst.WntaConfiguration, "OrchestrationService.AuthKey", string.Empty);
                endpoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders() { ContentType = "application/json" };
                // The account id comes from the cached instance value, not from a parameter, so
                // this has to run before resetLocalCache clears it.
                CancelRefundTransferOrderRequest cancelReq = new CancelRefundTransferOrderRequest()
                {
                    applicationType = AppType_TTD,
                    customerCommerceIdentifier = accountID,
                    isGuestShopper = TRUE,
                    reason = cancelReason,
                    description = cancelDescription
                };
                string request = Newtonsoft.Json.JsonConvert.SerializeObject(cancelReq);
                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_locale:en_US");
                endpoint.BasicHttpBinding.CustomHeadersList.Add($"intuit_tid:{intuitRequestID}");
                endpoint.BasicHttpBinding.CustomHeadersList.Add($"Authorization:Intuit_APIKey intuit_apikey = {key}, intuit_apikey_version = 1.0");

                // Nothing here checks the status; a non-empty body with an error status is still
                // recorded as Success.
                webResult = Ioc.TryResolve<IWebResponse>().GetPostResponseWithStatus(endpoint, request, Encoding.UTF8);
                
                if (string.IsNullOrWhiteSpace(webResult.Response))
                {
                    LoggerUtil.CloudLoggingError("ECommerceRTPurchase", $" Cancel Order using refund transfer as payment option failed. Intuit_tid = {intuitRequestID}");
                    SendRTCancelOrderMetrics(StatusType.Failed.ToString(), webResult.Status.ToString());
                }
                else
                {
                    SendRTCancelOrderMetrics(StatusType.Success.ToString(), webResult.Status.ToString());
                }
            }
            catch (Exception e)
            {
                LoggerUtil.CloudLoggingError("ECommerceRTPurchase", "Error occured while calling RT cancel order API." + "Error message is : " + e.Message + $"Intuit_tid = {intuitRequestID}");
                // webResult is still null if the failure happened before the post returned, so an
                // empty status is reported.
                SendRTCancelOrderMetrics(StatusType.Failed.ToString(), webResult != null ? webResult.Status.ToString() : string.Empty);
            }
            finally
            {
                // Runs after the metrics calls above, which still need accountID and orderNumber
                // to hash; the order of these two steps is not significant.
                resetLocalCache();
                resetRefundTranferFormFields();
            }

        }

        /// <summary>
        /// True only when the e-filing interop resolves, the user is not paying by credit card, and
        /// the configuration flag is on.
        /// </summary>
        public bool isPayWithRefundTransfer()
        {
            IElectronicFilingInterop electronicFilingInterop = Ioc.TryResolve<IElectronicFilingInterop>();

            if(electronicFilingInterop == null)
            {
                return false;
            }

            if (electronicFilingInterop.IsPayWithCreditCard)
            {
                return false;
            }

            if (ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(RTOptionApplicableKey, false) == false)
            {
                return false;
            }
            return true;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Call Place order orchestration wrapping api call to ICP for RT as payment option
        /// </summary>
        /// <returns></returns>
        private PlaceRefundTramsferOrderResponse placeRefundTransferOrder(PlaceRefundTramsferOrderRequest placeRTOrderRequest)
        {
            // Sends the place-order request for the cached cart. It returns null and clears the
            // cached ids when the call fails, and returns the parsed response otherwise.
            PlaceRefundTramsferOrderResponse placeOrderResponse = null;
            // Reset so a call that fails before receiving a response leaves NotFound, which the
            // public method treats as failure.
            placeOrderStatusCode = HttpStatusCode.NotFound;

            //intuit tid to be used for logging mail.
            string intuitRequestID = Guid.NewGuid().ToString();

            try
            {
                Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, RT_PLACE_ORDER_ORCHESTRATION_ENDPOINT);

                if (endpoint != null)
                {
                    // The cached cart id fills the placeholder in the place-order address.
                    endpoint.Address = string.Format(endpoint.Address, cartID);
                }

                string key = ConfigManager.GetString(ConfigConst.WntaConfiguration, "OrchestrationService.AuthKey", string.Empty);
                endpoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders() { ContentType = "application/json" };
                string request = Newtonsoft.Json.JsonConvert.SerializeObject(placeRTOrderRequest);

                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_locale:en_US");
                endpoint.BasicHttpBinding.CustomHeadersList.Add($"intuit_tid:{intuitRequestID}");
                endpoint.BasicHttpBinding.CustomHeadersList.Add($"Authorization:Intuit_APIKey intuit_apikey = {key}, intuit_apikey_version = 1.0");

                WebResult webResult = Ioc.TryResolve<IWebResponse>().GetPostResponseWithStatus(endpoint, request, Encoding.UTF8);
                string strPlaceOrderResponse = webResult.Response;
                placeOrderStatusCode = webResult.Status;

                // An empty body or any non-OK status clears the cart state, which makes
                // isCartCreated false.
                if (string.IsNullOrWhiteSpace(strPlaceOrderResponse) || !placeOrderStatusCode.Equals(HttpStatusCode.OK))
                {
                    LoggerUtil.CloudLoggingError("ECommerceRTPurchase", $" Place Order using refund transfer as payment option failed. Intuit_tid ={intuitRequestID}");
                    resetLocalCache();
                    return null;
                }
                
                // The raw body is parsed into the response type, whose order number and fee values
                // are later written to the form.
                placeOrderResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<PlaceRefundTramsferOrderResponse>(strPlaceOrderResponse);

                // A missing order number is only logged; the response is still returned as a
                // success.
                if (string.IsNullOrWhiteSpace(placeOrderResponse.orderNumber))
                {
                    LoggerUtil.CloudLoggingError("ECommerceRTPurchase", $"RT Place Order response is missing ICP Order number. Intuit_tid = {intuitRequestID}");
                }
            }
            catch (Exception e)
            {
                LoggerUtil.CloudLoggingError("ECommerceRTPurchase", "Error occured while calling RT place order call. " + "Error message is : " + e.Message + $"Intuit_tid = {intuitRequestID}");
                // An exception also clears the cart state; placeOrderStatusCode keeps whatever
                // status was received before the failure, for example OK when only parsing failed.
                resetLocalCache();
            }

            return placeOrderResponse;
        }

        /// <summary>
        /// Call the RT Cart creation orchestration service response
        /// </summary>
        /// <param name="createCartRequest">RT Cart creation request</param>
        /// <returns>Type : CreateRefundTransferCartResponse</returns>
        private CreateRefundTransferCartResponse createRTCart(CreateRefundTransferCartRequest createCartRequest)
        {
            CreateRefundTransferCartResponse createCartResponse = null;
            // Reset so a call that fails before receiving a response reports NotFound.
            createCartStatusCode = HttpStatusCode.NotFound;

            //intuit tid to be used for logging mail.
            string intuitRequestID = Guid.NewGuid().ToString();

            try
            {
                Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, CREATE_CART_RT_ORCHESTRATION_ENDPOINT);

                if (endpoint != null)
                {
                    // The cart endpoint takes no path values; with no format arguments the address
                    // is returned as it is, provided it holds no placeholders or braces.
                    endpoint.Address = string.Format(endpoint.Address);
                }

                string key = ConfigManager.GetString(ConfigConst.WntaConfiguration, "OrchestrationService.AuthKey", string.Empty);
                endpoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders() { ContentType = "application/json" };
                string request = Newtonsoft.Json.JsonConvert.SerializeObject(createCartRequest);

                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_locale:en_US");
                endpoint.BasicHttpBinding.CustomHeadersList.Add($"intuit_tid:{intuitRequestID}");
                endpoint.BasicHttpBinding.CustomHeadersList.Add($"Authorization:Intuit_APIKey intuit_apikey = {key}, intuit_apikey_version = 1.0");

                WebResult webResult = Ioc.TryResolve<IWebResponse>().GetPostResponseWithStatus(endpoint, request, Encoding.UTF8);
                string response = webResult.Response;
                createCartStatusCode = webResult.Status;

                if (string.IsNullOrWhiteSpace(response) || !createCartStatusCode.Equals(HttpStatusCode.OK))
                {
                    LoggerUtil.CloudLoggingError("ECommerceRTPurchase", $"Create cart for refund transfer failed. Intuit_tid = {intuitRequestID}");
                    // Returns null while createCartStatusCode keeps the real status, which the
                    // caller's metrics report.
                    return null;
                }

                createCartResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<CreateRefundTransferCartResponse>(response);
            }
            catch (Exception e)
            {
                // After an exception the method returns null, and the status stays at NotFound or
                // at the status already received.
                LoggerUtil.CloudLoggingError("ECommerceRTPurchase", "Error occured while calling RT create cart API. " + "Error message is " + e.Message + $"Intuit_tid = {intuitRequestID}");
            }

            return createCartResponse;
        }

        /// <summary>
        /// Adds a discount voucher to the new cart using a bearer token instead of the API key used
        /// by the orchestration calls. Every failure is logged, and none reaches the caller.
        /// </summary>
        private void AddDiscountVoucher(string cartID, string accountID)
        {
            HttpStatusCode code = HttpStatusCode.NotFound;

            string intuitTid = Guid.NewGuid().ToString();
            try
            {
                OAuth2Base oauth = new OAuth2Base();
                BearerTokenResponse tokenService = oauth.GetAuthToken();

                // A blank token is turned into an exception so the catch below logs it, and no
                // voucher request is sent.
                if (string.IsNullOrWhiteSpace(tokenService.access_token))
                {
                    throw new Exception("Empty or null bearer token.");
                }

                Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, AddVoucherRequestEndpointKey);

                if (endpoint != null)
                {
                    // The cart id fills the placeholder in the voucher endpoint address.
                    endpoint.Address = string.Format(endpoint.Address, cartID);
                }

                string ipAddress = Connectivity.GetIPAddress();
                string serviceToken = ConfigManager.GetString(ConfigConst.WntaConfiguration, "OrchestrationService.AuthKey", string.Empty);

                ProductConfigurationProperties prodConfigProperties = Ioc.TryResolve<IProductConfigurationService>().GetProductConfigProperties();
                // The voucher code is looked up from the license code in the product
                // configuration.
                AddVoucherRequest addVoucherRequestObj = new AddVoucherRequest()
                {
                    voucherCode = EntitlementServiceClient.GetVouchersFromLicenseEntitlement(prodConfigProperties.licenseCode)
                };

                string voucherMessage = EntitlementPrompts.DiscountMessage;
                string voucherValue = string.Empty;
                string voucherName = string.Empty;
                EntitlementService entitlementService = EntitlementService.Instance;

                // Picks the value and name for the voucher reason. A club-member retailer uses the
                // configured discount, "10" when it is missing, with name CMV. A TTA product then
                // overrides both with the audit-defense item price and name TTA, so TTA wins when
                // both apply. When neither applies, both stay empty.
                if (entitlementService.IsClubMemberRetailer())
                {
                    voucherValue = ConfigManager.GetString(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementService.DiscountedValues", "10");
                    voucherName = "CMV";
                }

                if (prodConfigProperties.isTTA)
                {
                    ICommerceItem auditDefenseItem = new AuditDefenseItem();

                    if (auditDefenseItem != null && entitlementService != null)
                    {
                        voucherValue = entitlementService.GetSingleItemPrice(auditDefenseItem);
                    }

                    voucherName = "TTA";
                }

                // voucherValue is the format argument of the discount message; for a club-member
                // retailer with no configured value it is "10".
                addVoucherRequestObj.voucherReason = string.Format(voucherMessage, voucherValue);

                endpoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders() { ContentType = "application/json" };
                string addVoucherRequest = Newtonsoft.Json.JsonConvert.SerializeObject(addVoucherRequestObj);

                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_locale:en_US");
                // Unlike the orchestration calls, this request carries a bearer token, the client
                // IP address and the cached account id as a guest-shopper header.
                endpoint.BasicHttpBinding.CustomHeadersList.Add($"Intuit_tid: {intuitTid}");
                endpoint.BasicHttpBinding.CustomHeadersList.Add($"Authorization: Bearer {tokenService.access_token}");
                endpoint.BasicHttpBinding.CustomHeadersList.Add($"intuit_originatingip:{ipAddress}");
                endpoint.BasicHttpBinding.CustomHeadersList.Add($"guest-shopper-id: {accountID}");

                WebResult webResult = Ioc.TryResolve<IWebResponse>().GetPostResponseWithStatus(endpoint, addVoucherRequest, Encoding.UTF8);
                string addVoucherResponseString = webResult.Response;
                code = webResult.Status;

                if (string.IsNullOrWhiteSpace(addVoucherResponseString) || !code.Equals(HttpStatusCode.OK))
                {
                    LoggerUtil.CloudLoggingError("ECommerceRTPurchase", $"Add voucher failed. Intuit_tid = {intuitTid}" + " Error code = " + code.ToString());
                    Logger.Instance().Error($"Add voucher failed. Intuit_tid = {intuitTid}");
                }
                // Sent whether or not the call succeeded; the success flag is the text of the OK
                // comparison, "True" or "False".
                entitlementService.sendVoucherMetrics("addDiscountVoucher", code.Equals(HttpStatusCode.OK).ToString(), intuitTid, voucherName);
            }
            catch (Exception e)
            {
                LoggerUtil.CloudLoggingError("ECommerceRTPurchase", "Error occured add voucher API. " + "Error message is " + e.Message + $"Intuit_tid = {intuitTid}");
                Logger.Instance().Error("Error occured add voucher API. " + "Error message is " + e.Message + $"Intuit_tid = {intuitTid}");
            }

        }

        /// <summary>
        /// Builds the place-order body. An exception is logged and the partly filled request is
        /// still returned.
        /// </summary>
        private PlaceRefundTramsferOrderRequest buildPlaceOrderRequest()
        {
            PlaceRefundTramsferOrderRequest placeOrderRequest = new PlaceRefundTramsferOrderRequest();

            try
            {
                IEntitlementService entitlementService = Ioc.TryResolve<IEntitlementService>();
                AuditDefenseSelection auditDefenseType = ElectronicFilingTransmitReturn.getAuditDefenseRTType(entitlementService);
                ECommerceAddress address = null;

                // A billing address from the entitlement service is used only when an
                // audit-defense option is selected; otherwise the null address makes
                // UpdateRefundTransferContactDetails fall back to form data.
                if (!auditDefenseType.Equals(AuditDefenseSelection.None))
                {
                    address = entitlementService.GetBillingAddress();
                }

                placeOrderRequest.alternateEntitlementCredential = GetActiveTaxReturnID();    // for Refund Transfer, it is TaxReturnID
                IBaseConfiguration productEntitlementConfig = ConfigManager.GetConfiguration(ConfigConst.ProductEntitlementAttributes);
                // The channel from the product entitlement attributes is sent in lower case.
                placeOrderRequest.channel = productEntitlementConfig.GetString("Channel").ToLower();
                placeOrderRequest.accountId = accountID;
                UpdateRefundTransferContactDetails(placeOrderRequest, address);

            }
            catch (Exception e)
            {
                LoggerUtil.CloudLoggingError("ECommerceRTPurchase", "Error occured fetching place RT order request inputs. " + "Error message is : " + e.Message);
            }

            return placeOrderRequest;
        }

        /// <summary>
        /// Builds the create-cart body. It returns null when any of the three services cannot be
        /// resolved, and after an exception it returns whatever was built so far.
        /// </summary>
        private CreateRefundTransferCartRequest buildCartRequest()
        {
            CreateRefundTransferCartRequest createRefundTransferCartRequest = null;

            try
            {
                IElectronicFilingInterop fedElecFilePage = Ioc.TryResolve<IElectronicFilingInterop>();
                IEntitlementService entitlementService = Ioc.TryResolve<IEntitlementService>();
                IProductConfigurationService productConfigService = Ioc.TryResolve<IProductConfigurationService>();

                if (fedElecFilePage == null || entitlementService == null || productConfigService == null)
                {
                    return null;
                }

                ProductConfigurationProperties productConfig = productConfigService.GetProductConfigProperties();

                createRefundTransferCartRequest = new CreateRefundTransferCartRequest();
                createRefundTransferCartRequest.channel = productConfig.salesChannel.ToLower();
                createRefundTransferCartRequest.fedFormsetId = EasyStepActions.GetFedFormsetId();
                createRefundTransferCartRequest.platform = Platform_Win;
                // A SKU equal to the Retail edition name maps to the CD product name, and any
                // other SKU maps to DT; both are sent in lower case.
                createRefundTransferCartRequest.product = productConfig.productSKU.Equals(VariantConst.EditionNames.Retail.ToString()) ? VariantConst.ProductNames.CD.ToString().ToLower() : VariantConst.ProductNames.DT.ToString().ToLower();
                createRefundTransferCartRequest.sku = productConfig.productSKU.ToLower();
                createRefundTransferCartRequest.taxYear = "2023";
                createRefundTransferCartRequest.machineID = EasyStepActions.MachineId;

                RefundTransferDetails refundTransferDetails = new RefundTransferDetails();
                refundTransferDetails.auditDefense = ElectronicFilingTransmitReturn.getAuditDefenseRTType(entitlementService).ToString();
                // Only states that are not additional filings and whose e-file payment method is
                // NONE or DEFER_PMT go into the cart. For example, states A (NONE) and B (another
                // method) produce the list [A].
                List<StateInfo> electronicFilingStates = fedElecFilePage.SelectedEFilingList;
                List<string> selectedStates = new List<string>();

                //Populate list of states selected for eFile.
                foreach (StateInfo stateInfo in electronicFilingStates)
                {
                    //Skip if additional TTD filing
                    if(stateInfo.IsAdditionalStateFiling == true)
                    {
                        LoggerUtil.CloudLoggingInfo("AdditionalTTDFiling", $"Additional Filing : Skipping the state from RT cart creation. State Info = {stateInfo.FormsetId} Tax Return ID = {ElectronicFiling.GetTaxReturnID()}");
                        continue;
                    }

                    PaymentMethod paymentMethod = EntitlementInterop.EntitlementImpl.Instance().GetStateEFilePaidWith(stateInfo.FormsetId, stateInfo.Extension);
                    if (paymentMethod == PaymentMethod.NONE || paymentMethod == PaymentMethod.DEFER_PMT)
                    {
                        selectedStates.Add(stateInfo.FormsetId);
                    }
                }

                refundTransferDetails.filingStates = selectedStates;
                // Read from the form field; see isRTFeeApplicable for which values count.
                refundTransferDetails.rtFeeApplicable = isRTFeeApplicable();
                createRefundTransferCartRequest.refundTransferDetails = refundTransferDetails;
            }
            catch (Exception e)
            {
                // The exception is logged at debug level and to cloud logging before the possibly
                // partial request is returned.
                Logger.Instance().Debug(e);
                LoggerUtil.CloudLoggingError("ECommerceRTPurchase", "Error while fetching data for RT cart request. " + "Error message is " + e.Message);
            }
            return createRefundTransferCartRequest;
        }
        /// <summary>
        /// Reports the place-order result. The account id is SHA-256 hashed and empty when there is
        /// no response, and the status is whatever placeOrderStatusCode holds.
        /// </summary>
        private void SendRTPlaceOrderMetrics(PlaceRefundTramsferOrderRequest request, PlaceRefundTramsferOrderResponse response, string result)
        {
            IElectronicFilingInterop fedElecFilePage = Ioc.TryResolve<IElectronicFilingInterop>();

            RefundTransferOrderPlaced metricsEvent = new RefundTransferOrderPlaced()
            {
                AccountID = (response != null ? Encryption.SHA256Hashing(response.accountId) : ""),
                EfileType = (fedElecFilePage != null ? ElectronicFiling.GetFilingChoice(fedElecFilePage, true).ToString() : ""),
                StatusCode = placeOrderStatusCode.ToString(),
                TimeStamp = System.DateTime.Now.ToString(),
                Result = result
            };

            SendMetricsEvent(metricsEvent);
        }

        /// <summary>
        /// Reports the create-cart result with the hashed account id, the audit-defense type and
        /// the states sent in the request.
        /// </summary>
        private void SendRTCreateCartMetrics(CreateRefundTransferCartRequest request, CreateRefundTransferCartResponse response, StatusType result)
        {
            List<string> selectedStates = new List<string>();
            // Replaces the empty list created just above; the null-conditional chain gives null
            // when the request or its details are missing, and the line below turns that into an
            // empty string. For example, states X and Y give "X, Y".
            selectedStates = request?.refundTransferDetails?.filingStates;
            string eFileStates =  string.Join(", ", selectedStates ?? new List<string>());
            IElectronicFilingInterop fedElecFilePage = Ioc.TryResolve<IElectronicFilingInterop>();

            RefundTransferCartCreated metricsEvent = new RefundTransferCartCreated()
            {
                AccountID = (response != null ? Encryption.SHA256Hashing(response.accountId) : ""),
                EfileType = (request != null ? ElectronicFiling.GetFilingChoice(fedElecFilePage, true).ToString(): ""),
                AuditDefenseType = (request?.refundTransferDetails != null ? request.refundTransferDetails.auditDefense.ToString(): ""),
                StatesEFileList = eFileStates,
                StatusCode = createCartStatusCode.ToString(),
                TimeStamp = System.DateTime.Now.ToString(),
                Result = result.ToString()
            };

            SendMetricsEvent(metricsEvent);
        }

        /// <summary>
        /// Reads the cached accountID and orderNumber, hashing each when present, so it must run
        /// before resetLocalCache clears them.
        /// </summary>
        private void SendRTCancelOrderMetrics(string result, string statusCode)
        {
            IElectronicFilingInterop fedElecFilePage = Ioc.TryResolve<IElectronicFilingInterop>();

            RefundTransferOrderCancelled metricsEvent = new RefundTransferOrderCancelled()
            {
                AccountID = (accountID != null ? Encryption.SHA256Hashing(accountID) : ""),
                OrderID = (orderNumber != null ? Encryption.SHA256Hashing(orderNumber) : ""),
                Result = result,
                EfileType = (fedElecFilePage != null ? ElectronicFiling.GetFilingChoice(fedElecFilePage, true).ToString(): ""),
                TimeStamp = System.DateTime.Now.ToString(),
                StatusCode = statusCode
            };

            SendMetricsEvent(metricsEvent);
        }

        /// <summary>
        /// Fills the billing and shipping address, phone and email of the request from the given
        /// address, or from the form when none is given. The same address object is used for both
        /// billing and shipping.
        /// </summary>
        private void UpdateRefundTransferContactDetails(PlaceRefundTramsferOrderRequest request, ECommerceAddress userAddress)
        {
            RefundTransferPaymentAddress addressObj = new RefundTransferPaymentAddress();

            if (userAddress == null)
            {
                userAddress = getUserPersonalInfo();
            }

            if (userAddress == null)
            {
                LoggerUtil.CloudLoggingError("ECommerceRTPurchase", "Either error in reading user address fields Orboth Audit Defense membership info and personal info address are empty.");
                return;
            }

            addressObj.firstName = userAddress.firstName;
            addressObj.lastName = userAddress.lastName;
            // The two lines are always joined with a space. For example, "12 Oak St" and a null
            // second line give "12 Oak St " with a trailing space, which is what the form fallback
            // produces.
            addressObj.address = userAddress.addressLine1 + " " + userAddress.addressLine2;
            addressObj.city = userAddress.city;
            addressObj.state = userAddress.stateOrProvince;
            // An empty country falls back to US.
            addressObj.country = string.IsNullOrEmpty(userAddress.country) ? Default_Country : userAddress.country;
            addressObj.zip = userAddress.postalCode;

            request.billingAddress = addressObj;
            request.shippingAddress = addressObj;
            request.phone = userAddress.phone;
            request.email = userAddress.email;
        }

        /// <summary>
        /// Reads user info from the main formset such as name, address etc.
        /// </summary>
        /// <returns></returns>
        private ECommerceAddress getUserPersonalInfo()
        {
            // Always returns a new object. If a read throws, or the tax data service is not
            // resolved, the error is logged and the fields not yet read stay null.
            ECommerceAddress userAddress = new ECommerceAddress();
            try
            {
                ITaxDataModelService taxModel = Ioc.TryResolve<ITaxDataModelService>();
                userAddress.addressLine1 = taxModel.GetFormFieldValue(FORMID_FINFOWKS, FORMFIELD_ADDRESS, 0);
                userAddress.firstName = taxModel.GetFormFieldValue(FORMID_FINFOWKS, FORMFIELD_FIRST_NAME, 0);
                userAddress.lastName = taxModel.GetFormFieldValue(FORMID_FINFOWKS, FORMFIELD_LAST_NAME, 0);
                userAddress.city = taxModel.GetFormFieldValue(FORMID_FINFOWKS, FORMFIELD_CITY, 0);
                userAddress.stateOrProvince = taxModel.GetFormFieldValue(FORMID_FINFOWKS, FORMFIELD_STATE, 0);
                userAddress.postalCode = taxModel.GetFormFieldValue(FORMID_FINFOWKS, FORMFIELD_ZIP, 0);
                userAddress.country = Default_Country;
                userAddress.phone = taxModel.GetFormFieldValue(FORMID_FINFOWKS, FORMFIELD_PHONE, 0);
                // Email is read from a different form than the rest of the contact details.
                userAddress.email = taxModel.GetFormFieldValue(FORMID_FEFHDSUM, FORMFIELD_EMAIL, 0);
            }
            catch(Exception e)
            {
                LoggerUtil.CloudLoggingError("ECommerceRTPurchase", "Error occured trying to read perosnal address from Formset. " + "Error message is : " + e.Message);
            }

            return userAddress;
        }

        private void SendMetricsEvent(ApplicationMetrics metricsObj)
        {
            // All three metrics methods route through here; the event is published on the mediator
            // with SendToSplunk set.
            EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(metricsObj) { SendToSplunk = true });
        }

        /// <summary>
        /// Checks whether RT Fee is applicable based on the formset value
        /// </summary>
        /// <returns></returns>
        private bool isRTFeeApplicable()
        {
            // Any non-empty value other than exactly "0.00" counts as applicable. For example, "0"
            // gives true, while "0.00" and "" give false.
            string fieldValue = Ioc.TryResolve<ITaxDataModelService>().GetFormFieldValue(FORMID_FEFHBPWK, FORMFIELD_USE_RT, 0);
            if (!string.IsNullOrEmpty(fieldValue) && !fieldValue.Equals("0.00"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears the cached order, cart and account ids, which makes isCartCreated false until a
        /// new cart is created.
        /// </summary>
        public void resetLocalCache()
        {
            orderNumber = null;
            cartID = null;
            accountID = null;
        }

        /// <summary>
        ///  returns RefundTransferPlaceOrderRequest alternateEntitlementCredential
        /// </summary>
        /// <returns></returns>
        public string GetActiveTaxReturnID()
        {
            ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
            if (taxDataModelService != null && taxDataModelService.ActiveTaxReturnProject != null)
            {
                return taxDataModelService.ActiveTaxReturnProject.Id;  // for Refund Transfer, it is TaxReturnID
            }
            return null;
        }   
		#endregion

	}
}
