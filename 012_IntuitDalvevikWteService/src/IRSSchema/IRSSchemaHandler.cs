/*
 * Stamps identifying details into fields of the e-file summary form of the active tax return:
 * return UUID, device ID, encrypted IP string, local IP and time, MAC address, 109X download
 * indicator and billing address. It also publishes metrics about those fields. Entry points
 * resolve the tax data model service from the container and check switches in the product
 * configuration, quietly skipping work when the service is absent or the switch is off.
 * Create-time methods fill a field only when it is blank, while submission and Save As methods
 * overwrite it. Encrypted IP strings come from a remote endpoint through GetIPEncryptionString,
 * which yields "" on any failure. UpdateIRSSchemaInformation sets the UUID before the IP request
 * reads it back through GetUUID.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Service.DeviceId;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.LoggerWindows;
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Wte.Service.IRSSchema
{
    /// <summary>
    /// Handles intialization or update of various fields in IRS Schema.
    /// </summary>
    public static class IRSSchemaHandler
    {
        #region Config Keys

        /// <summary>
        /// Names of boolean switches read from the product configuration; most reads default to
        /// true when the key is absent, but the leads reporting switch defaults to false.
        /// </summary>
        public static string IsIRSSchemaSupported = "Intuit.Dalvevik.Wte.Service.IRSSchema.IsSupported";
        public static string IsIPServiceSupported = "Intuit.Dalvevik.Wte.Service.IRSSchema.IsIPSecuritySupported";
        public static string Is109xDownloadIndicatorSetSupported = "Intuit.Dalvevik.Wte.Service.IRSSchema.Is109xDownloadIndicatorSetSupported";
        public static string IsActiveAndPrepTimeSupported = "Intuit.Dalvevik.Wte.Service.IRSSchema.IsActiveAndPrepTimeSupported";
        public static string IsLeadsReportingSupported = "Intuit.Dalvevik.Wte.Service.IRSSchema.IsLeadsSupported";
        public static string IsUUIDSupported = "Intuit.Dalvevik.Wte.Service.IRSSchema.IsUUIDSupported";
        public static string IsBillingAddressSupported = "Intuit.Dalvevik.Wte.Service.IRSSchema.IsBillingAddressSupported";
        public static string IsMacAddressSupported = "Intuit.Dalvevik.Wte.Service.IRSSchema.IsMacAddressSupported";

        /// <summary>
        /// Key looked up in the product URL configuration to build the endpoint of the encrypted IP
        /// service.
        /// </summary>
        public static string endpointIPService = "Endpoint.IPSecurityAPI";
        #endregion

        #region Field IDs
        /// <summary>
        /// Formset map codes whose formset IDs are looked up at print time; a print request
        /// matching one of them gets the hidden-form print fields.
        /// </summary>
        private static IList<string> NY_STATE_CODES = new List<string> { "NYI", "NYP", "NYF" };
        /// <summary>
        /// Form and field IDs passed to the tax data model service. Unless a formset ID is given,
        /// they address the e-file summary form at index 0.
        /// </summary>
        private static string FORMID_EF = "FEFHDSUM";
        private static string FORMID_NY_HIDDEN = "SEFHDSUM";
        private static string FIELD_IPENCRYPT_CREATE = "IPSUMCRE";
        private static string FIELD_IPENCRYPT_SUBMIT = "IPSUMSUB";
        private static string FIELD_DOWNLOAD_109X = "DNLD109X";
        private static string FIELD_UUID = "UUID";
        private static string FIELD_DEVICEID_CREATE = "DVCIDCRE";
        private static string FIELD_DEVICEID_SUBMIT = "DVCID";
        private static string FIELD_DEVICEID_PRINT = "DVCIDPRT";
        private static string FIELD_IPTIME = "IPTIME";
        private static string FIELD_IPINTERNAL = "IPCREATE";
        private static string FIELD_IP_PRINT = "IPPRINT";
        private static string FIELD_TIMESTAMP_PRINT = "IPTMPRT";
        private static string FIELD_MACADDR_CREATE = "MACCRE";
        private static string FIELD_MACADDR_SUBMIT = "MACSUB";
        private static string FIELD_BILLING_ADDRESS = "BILLADDR";
        private static string FIELD_BILLING_CITY = "BILLCITY";
        private static string FIELD_BILLING_STATE = "BILLST";
        private static string FIELD_BILLING_ZIPCODE = "BILLZIP";

        #endregion

        #region Metric Event / Keys

        /// <summary>
        /// Event names and property keys for metrics published through SendMetrics. VAL_BLANK and
        /// VAL_SET are the "False" and "True" presence flags used in the e-file summary.
        /// </summary>
        private static string SCHEMA_UPDATE_ERROR = "IRSSchemaUpdate";
        private static string EVENT_IPSERVICE = "IPSecurityService";
        private static string EVENT_CCBILLING = "CreditCardBillingDetails";
        private static string EVENT_SAVEASNEWUUID = "SaveAsNewUUID";
        private static string EVENT_SCHEMA = "EfileSchema";
        private static string PROP_KEY_DEVICEID_CREATE = "DeviceIDCreate";
        private static string PROP_KEY_DEVICEID_SUBMIT = "DeviceIDSubmit";
        private static string KEY_IPCREATE = "isEncryptedIPStringAtCreationSet";
        private static string KEY_IPSUBMIT = "isEncryptedIPStringAtSubmissionSet";
        private static string KEY_DEVICEID_CREATE = "isDeviceIDAtCreationSet";
        private static string KEY_DEVICEID_SUBMIT = "isDeviceIDAtSubmissionSet";
        private static string KEY_UUID = "UUID";
        private static string KEY_DOWNLOAD_109X = "is109xDownloadIndicatorSetWithValue";
        private static string KEY_ERRCODE = "ErrorCode";
        private static string KEY_RESPONSE = "ObtainEncryptedResponse";
        private static string KEY_REASON = "Reason";
        private static string KEY_OLDUUID = "OldUUID";
        private static string KEY_NEWUUID = "NewUUID";
        private static string VAL_SUCCESS = "Success";
        private static string VAL_FAILURE = "Failure";
        private static string VAL_BLANK = "False";
        private static string VAL_SET = "True";
        private static string VAL_MISSINGEP = "MissingEndpoint";


        #endregion

        /// <summary>
        /// IRS Schema update function called once, ideally, at creation. It should take care of updating all fields of IRS schema, one at a time.
        /// </summary>
        public static void UpdateIRSSchemaInformation()
        {

            // The UUID must be written first, because IPAddressUpdateCreateOrOpen reads it back
            // through GetUUID as the rid sent to the IP service; swapping the order on a new
            // return would send an empty rid.
            UpdateUUIDAtCreation();
            DeviceIDUpdateCreation();
            IPAddressUpdateCreateOrOpen();

            ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
            // IP time
            var productConfiguration = (IBaseImmutableConfiguration)ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            // The local IP and its time are written together only when IPCREATE is still blank, so
            // reopening a return keeps the first recorded address and time.
            if (productConfiguration.GetBoolean(IsIRSSchemaSupported, true) && taxDataModelService != null)
            {
                var value = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_IPINTERNAL, 0);
                if (string.IsNullOrEmpty(value))
                {
                    value = Connectivity.GetIPAddress();
                    taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_IPINTERNAL, 0, value);
                    // This is UTC time formatted with a literal 'Z' suffix.
                    // An example value is "2024-01-31T14:05:09Z" with invariant digits.
                    string newIpTimeValue = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
                    taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_IPTIME, 0, newIpTimeValue);
                }
            }
        }

        /// <summary>
        /// Updates IRS Schema fields for Device ID at time of creation. Not to be used for updating DeviceIDs.
        /// </summary>
        public static void DeviceIDUpdateCreation()
        {
            // Device ID work is gated by the generator's own switch rather than the configuration.
            // The creation field is filled once and left unchanged on later calls.
            if (DeviceIdGenerator.IsDeviceIdSupported)
            {
                ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
                if (taxDataModelService != null)
                {
                    var productConfiguration = (IBaseImmutableConfiguration)ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
                    if (productConfiguration.GetBoolean(IsUUIDSupported, true))
                    {
                        taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_UUID, 0);
                    }

                    // Only a blank creation device ID is replaced, so the value recorded when the
                    // return was first created persists across opens.
                    var value = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_DEVICEID_CREATE, 0);
                    if (string.IsNullOrEmpty(value))
                    {
                        value = DeviceIdGenerator.GenerateDeviceId();
                        taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_DEVICEID_CREATE, 0, value);
                    }
                }
            }
        }

        /// <summary>
        /// Updates IRS Schema fields for Device ID at time of Print.
        /// </summary>
        public static void IRSFieldsUpdateForPrint(List<string> formsetIDForPrint, bool bReset)
        {
            // Exceptions, including a null print list failing in Intersect, are caught and sent to
            // cloud logging, so printing continues without these fields.
            try
            {
                ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
                var productConfiguration = (IBaseImmutableConfiguration)ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
                if (productConfiguration.GetBoolean(IsIRSSchemaSupported, true) && taxDataModelService != null)
                {
                    List<string> formsetMapValues = new List<string>();
                    // Collects the formset IDs mapped for the three codes; an unmapped code adds
                    // whatever the service returns for it. Intersecting with the printed formset
                    // IDs finds which of them, if any, is being printed.
                    foreach (string state_code in NY_STATE_CODES)
                    {
                        formsetMapValues.Add(taxDataModelService.GetFormsetInfoMapValue("mct", state_code, "tpsFormsetId"));
                    }

                    // states returned in the print request Will be only one in this case, getting firstOrdefault for safety.
                    string formIDForNY = formsetIDForPrint.Intersect(formsetMapValues).FirstOrDefault();
                    // When the print includes none of the mapped formsets, nothing is written.
                    if (!string.IsNullOrEmpty(formIDForNY))
                    {
                        if (DeviceIdGenerator.IsDeviceIdSupported)
                        {
                            // With bReset true, the device ID, IP and timestamp are all cleared to
                            // "" instead of refreshed. The five-argument setter targets the hidden
                            // form inside the matched formset rather than the e-file summary.
                            var value = bReset ? "" : DeviceIdGenerator.GenerateDeviceId();
                            taxDataModelService.SetFormFieldValue(formIDForNY, FORMID_NY_HIDDEN, FIELD_DEVICEID_PRINT, 0, value);
                        }
                        var ip = bReset ? "" : Connectivity.GetIPAddress();
                        taxDataModelService.SetFormFieldValue(formIDForNY, FORMID_NY_HIDDEN, FIELD_IP_PRINT, 0, ip);
                        // This uses the same UTC time and literal-'Z' format as IPTIME.
                        var timestamp = bReset ? "" : DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
                        taxDataModelService.SetFormFieldValue(formIDForNY, FORMID_NY_HIDDEN, FIELD_TIMESTAMP_PRINT, 0, timestamp);
                    }
                }
            }
            catch (Exception e)
            {
                // Only logs; the exception is not rethrown.
                LoggerUtil.CloudLoggingError(SCHEMA_UPDATE_ERROR, "Failed to set fields in IRS Schema during print.\n" + e);
            }
        }

        /// <summary>
        /// Updates IRS Schema fields for Device ID at the time of Efile Submission.
        /// </summary>
        public static void DeviceIDUpdateSubmission()
        {
            if (DeviceIdGenerator.IsDeviceIdSupported)
            {
                ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
                if (taxDataModelService != null)
                {
                    var productConfiguration = (IBaseImmutableConfiguration)ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
                    if (productConfiguration.GetBoolean(IsUUIDSupported, true))
                    {
                        taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_UUID, 0);
                    }

                    // Unlike creation, the submission device ID is regenerated and overwritten on
                    // every call, as long as device IDs are supported.
                    string value = DeviceIdGenerator.GenerateDeviceId();
                    taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_DEVICEID_SUBMIT, 0, value);
                }
            }
        }

        /// <summary>
        /// Updates IRS Schema fields for IP Address at the time of Create / Open (Startup)
        /// </summary>
        public static void IPAddressUpdateCreateOrOpen()
        {
            ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
            // A device ID is generated up front and sent along with whichever request follows.
            string newDID = DeviceIdGenerator.GenerateDeviceId();
            string rt = "";

            var productConfiguration = (IBaseImmutableConfiguration)ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            if (productConfiguration.GetBoolean(IsIPServiceSupported, true) && taxDataModelService != null)
            {
                // The first open of a return fills IPSUMCRE with an encrypted string requested
                // with rt "c". A failed request stores "", which leaves the field blank, so the
                // next open tries again.
                var value = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_IPENCRYPT_CREATE, 0);
                if (string.IsNullOrEmpty(value))
                {
                    rt = "c";
                    value = GetIPEncryptionString(GetUUID(), newDID, rt);
                    taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_IPENCRYPT_CREATE, 0, value);
                }
                else
                {
                    // Once the creation string exists, later opens only go through leads reporting
                    // and do not touch the stored field.
                    LeadsReporting(GetUUID(), newDID);
                }
            }
        }

        /// <summary>
        /// IP Address Update for Leads Reporting, only if not already updated at creation or submission.
        /// </summary>
        /// <param name="uuid">Universally Unique Identifier</param>
        /// <param name="did">Device ID</param>
        public static void LeadsReporting(string uuid, string did)
        {
            string rt = "a";

            var productConfiguration = (IBaseImmutableConfiguration)ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            // Runs only when the leads switch, which defaults to false, is on and a tax data model
            // service resolves. The encrypted string is requested with rt "a" and discarded; an
            // empty result is only logged.
            if (productConfiguration.GetBoolean(IsLeadsReportingSupported, false) && Ioc.TryResolve<ITaxDataModelService>() != null)
            {
                rt = "a";
                string ipEncrypted = GetIPEncryptionString(uuid, did, rt);
                if (ipEncrypted == "")
                {
                    Logger.Instance().Error("Error in reporting IP address -- Leads reporting");
                }
            }
        }

        /// <summary>
        /// Updates IRS Schema fields for IP Address at the time of Efile Submission.
        /// </summary>
        public static void IPAddressUpdateSubmission()
        {
            ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
            string newDID = DeviceIdGenerator.GenerateDeviceId();
            string rt = "s";

            var productConfiguration = (IBaseImmutableConfiguration)ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            // Every submission requests a fresh string with rt "s" and overwrites IPSUMSUB, so a
            // failed request leaves "" in the field.
            if (productConfiguration.GetBoolean(IsIPServiceSupported, true) && taxDataModelService != null)
            {
                string ipEncryptedSubmit = GetIPEncryptionString(GetUUID(), newDID, rt);
                taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_IPENCRYPT_SUBMIT, 0, ipEncryptedSubmit);
            }
        }

        /// <summary>
        /// Updates the UUID field to a new one at Create time.
        /// </summary>
        public static void UpdateUUIDAtCreation()
        {
            string currentUUID = "";
            string formUUID = "";
            // A UUID is chosen from the active project's Id, or when no project is active from a
            // new GUID in braces and upper case, e.g. "{3F2504E0-4F89-11D3-9A0C-0305E82C3301}".
            var isUUIDSet = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(IsUUIDSupported, true);
            ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
            if (taxDataModelService != null && isUUIDSet)
            {
                if (taxDataModelService.ActiveTaxReturnProject != null)
                {
                    currentUUID = taxDataModelService.ActiveTaxReturnProject.Id;
                }
                else
                {
                    currentUUID = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
                }
                formUUID = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_UUID, 0);
                // Only an exactly empty stored UUID is replaced, so an existing return keeps its
                // UUID when this runs again at open.
                if (formUUID == "")
                {
                    formUUID = currentUUID;
                    taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_UUID, 0, formUUID);
                }
            }
        }

        /// <summary>
        /// Updates the UUID field to a new one at Save As operation.
        /// </summary>
        public static void UpdateUUIDOnSaveAs()
        {
            string oldUUID = "";
            string currentUUID = "";
            var isUUIDSet = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(IsUUIDSupported, true);
            ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
            if (taxDataModelService != null && isUUIDSet)
            {
                if (taxDataModelService.ActiveTaxReturnProject != null)
                {
                    var _ = taxDataModelService.ActiveTaxReturnProject.Id;
                }
                // Save As always replaces the UUID with a new braced upper-case GUID, even when
                // the old one was empty. It then publishes both values so the copy can be linked
                // to its source.
                oldUUID = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_UUID, 0);
                currentUUID = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
                taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_UUID, 0, currentUUID);
                var properties = new Dictionary<string, string>() { { KEY_OLDUUID, oldUUID }, { KEY_NEWUUID, currentUUID } };
                SendMetrics(EVENT_SAVEASNEWUUID, properties);
            }
        }

        /// <summary>
        /// Retrieves UUID value 
        /// </summary>
        /// <returns>UUID</returns>
        public static string GetUUID()
        {
            // Returns "" and logs an error when the service is missing or UUIDs are switched off.
            // It also returns "" when the field itself is still blank.
            var isUUIDSet = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(IsUUIDSupported, true);
            ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
            var formUUID = string.Empty;
            if (taxDataModelService != null && isUUIDSet)
            {
                formUUID = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_UUID, 0);
            }
            else
            {
                Logger.Instance().Error("IRSSchemaHandler::GetUUID - Unable to get UUID as either tdms is null or UUID is not supported.");
            }

            return formUUID;
        }

        /// <summary>
        /// Gets the IP Encrypted out of Rev Rec and returns the string.
        /// </summary>
        /// <param name="rid">Return UUID</param>
        /// <param name="did">Device ID</param>
        /// <param name="rt">Submission Type</param>
        /// <returns>IP Encrypted as "" if there is any error, +ve IP Encrypted if all goes fine.</returns>
        public static string GetIPEncryptionString(string rid, string did, string rt)
        {
            ConfigManager.GetConfiguration(ConfigConst.ProductUrlConfiguration);

            // A missing endpoint configuration yields null here; that case sends a MissingEndpoint
            // failure metric and returns "" without any request.
            Endpoint endpointBaseAddress = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, endpointIPService);
            // Values are concatenated as given, e.g. rid "{AB12}", did "D1" and rt "s" give
            // "rid={AB12}&did=D1&rt=s", which is passed to GetPostResponse as its parameter
            // string.
            var requestQueryParameters = "rid=" + rid + "&did=" + did + "&rt=" + rt;

            string ipEncrypted = "";
            if (endpointBaseAddress == null)
            {
                SendMetrics(EVENT_IPSERVICE, new Dictionary<string, string>() { { KEY_RESPONSE, VAL_FAILURE }, { KEY_REASON, VAL_MISSINGEP } });
                return ipEncrypted;
            }

            IWebResponse webResponse = Ioc.TryResolve<IWebResponse>();
            try
            {
                // The raw response body is the candidate result; the nested parse decides whether
                // to keep it.
                ipEncrypted = webResponse.GetPostResponse(endpointBaseAddress, requestQueryParameters, System.Text.Encoding.UTF8);
                try
                {
                    // A body that parses as a SecurityAPIResponseJson object is handled as an
                    // error reply. Its code and message go to the log and a failure metric, and ""
                    // is returned. Parsing that does not throw always leads to "".
                    SecurityAPIResponseJson securityAPIResponseJson = JsonConvert.DeserializeObject<SecurityAPIResponseJson>(ipEncrypted);
                    if (securityAPIResponseJson != null)
                    {
                        Logger.Instance().Error("Error retrieving encrypted IP information -- " + securityAPIResponseJson.errorMessage);
                        SendMetrics(EVENT_IPSERVICE, new Dictionary<string, string>() { { KEY_RESPONSE, VAL_FAILURE }, { KEY_ERRCODE, securityAPIResponseJson.errorCode }, { KEY_REASON, securityAPIResponseJson.errorMessage } });
                    }
                    ipEncrypted = "";
                    return ipEncrypted;
                }
                catch (Exception)
                {
                    // Only a body that fails to parse as that JSON shape is kept as the encrypted
                    // string and counted as a success.
                    SendMetrics(EVENT_IPSERVICE, new Dictionary<string, string>() { { KEY_RESPONSE, VAL_SUCCESS } });
                }

                if (ipEncrypted == "")
                {
                    SendMetrics(EVENT_IPSERVICE, new Dictionary<string, string>() { { KEY_RESPONSE, VAL_FAILURE }, { KEY_REASON, VAL_BLANK } });
                }
            }
            catch (Exception exception)
            {
                // A failed request or any other exception in the call ends here, with the
                // exception message as the failure reason, and "" is returned.
                Logger.Instance().Error("Could not obtain IP information from security service. -- " + exception.ToString());
                ipEncrypted = ""; // added for redundancy        
                SendMetrics(EVENT_IPSERVICE, new Dictionary<string, string>() { { KEY_RESPONSE, VAL_FAILURE }, { KEY_REASON, exception.Message } });

            }
            return ipEncrypted;
        }

        /// <summary>
        /// The billing address set by the user when obtaining an EF PIN
        /// </summary>
        /// <param name="address">Address</param>
        /// <param name="city">City</param>
        /// <param name="state">State</param>
        /// <param name="zipCode">Zip Code</param>
        public static void SetBillingAddress(string address, string city, string state, string zipCode)
        {
            try
            {
                ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
                var isBillingAddressSet = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(IsBillingAddressSupported, true);
                // All four billing fields are written together, and only when a return is open and
                // the switch is on; otherwise nothing is written and an error is logged.
                if (taxDataModelService != null && taxDataModelService.ActiveTaxReturnProject != null && isBillingAddressSet)
                {
                    taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_BILLING_ADDRESS, 0, address);
                    taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_BILLING_CITY, 0, city);
                    taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_BILLING_STATE, 0, state);
                    taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_BILLING_ZIPCODE, 0, zipCode);
                }
                else
                {
                    Logger.Instance().Error("IRSSchemaHandler::SetBillingAddress - Either ITaxDataModelService is NULL or isBillingAddressSupported is false");
                }
                
            }
            catch (Exception ex)
            {
                // Failures from the setters are logged and reported as a CreditCardBillingDetails
                // failure metric rather than thrown.
                Logger.Instance().Error("IRSSchemaHandler::SetBillingAddress - Failed to set address fields in IRS Schema", ex);
                SendMetrics(EVENT_CCBILLING, new Dictionary<string, string>() { { KEY_RESPONSE, VAL_FAILURE }, { KEY_REASON, ex.Message } });
            }
        }

        /// <summary>
        /// Sets the 109X download indicator
        /// </summary>
        /// <param name="value">Key Value</param>
        public static void Set109XDownloadIndicator(int value)
        {
            ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
            IBaseConfiguration productConfiguration = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            // The indicator is stored as the integer's string form, e.g. 1 becomes "1",
            // overwriting any earlier value.
            var is109xDownloadIndicatorSet = productConfiguration.GetBoolean(Is109xDownloadIndicatorSetSupported, true);

            if (productConfiguration.GetBoolean(IsUUIDSupported, true) && taxDataModelService != null)
            {
                taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_UUID, 0);
            }

            if (is109xDownloadIndicatorSet && taxDataModelService != null)
            {
                var downloadValue = value.ToString();
                taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_DOWNLOAD_109X, 0, downloadValue);
            }
        }

        /// <summary>
        /// Called when Efile occurs successfully to ensure that all values from the IRS Schema is sent in details.
        /// Currently - UUID, DeviceID, IPAddress, 109X value and billing address, could be extended to other fields as well.
        /// </summary>
        public static void SendIRSMetricsAtEfile()
        {
            try
            {
                IBaseConfiguration productConfiguration = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
                // A missing configuration or service ends the method silently, so no EfileSchema
                // event is published.
                if (productConfiguration == null)
                {
                    return;
                }

                ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
                if (taxDataModelService == null)
                {
                    return;
                }

                Dictionary<string, string> properties = new Dictionary<string, string>();

                // Each section is added only under its own switch. UUID and device IDs go in as
                // raw values, while IP strings, the 109X indicator and billing fields appear only
                // as presence flags "True" or "False".
                if (productConfiguration.GetBoolean(IsUUIDSupported, true))
                {
                    properties[KEY_UUID] = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_UUID, 0);
                }

                if (productConfiguration.GetBoolean(IsIPServiceSupported, true))
                {
                    string ipEncryptedStringAtCreate = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_IPENCRYPT_CREATE, 0);
                    properties[KEY_IPCREATE] = string.IsNullOrEmpty(ipEncryptedStringAtCreate) ? VAL_BLANK : VAL_SET;

                    string ipEncryptedStringAtSubmit = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_IPENCRYPT_SUBMIT, 0);
                    properties[KEY_IPSUBMIT] = string.IsNullOrEmpty(ipEncryptedStringAtSubmit) ? VAL_BLANK : VAL_SET;
                }

                if (productConfiguration.GetBoolean(Is109xDownloadIndicatorSetSupported, true))
                {
                    string indicatorValue = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_DOWNLOAD_109X, 0);
                    properties[KEY_DOWNLOAD_109X] = string.IsNullOrEmpty(indicatorValue) ? VAL_BLANK : VAL_SET;
                }

                if (DeviceIdGenerator.IsDeviceIdSupported)
                {
                    string deviceIdAtCreate = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_DEVICEID_CREATE, 0);
                    properties[KEY_DEVICEID_CREATE] = string.IsNullOrEmpty(deviceIdAtCreate) ? VAL_BLANK : VAL_SET;
                    // Both a presence flag and the raw device ID are recorded under separate keys
                    // for creation and for submission.
                    properties[PROP_KEY_DEVICEID_CREATE] = deviceIdAtCreate;
                    string deviceIdAtSubmit = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_DEVICEID_SUBMIT, 0);
                    properties[KEY_DEVICEID_SUBMIT] = string.IsNullOrEmpty(deviceIdAtSubmit) ? VAL_BLANK : VAL_SET;
                    properties[PROP_KEY_DEVICEID_SUBMIT] = deviceIdAtSubmit;

                }

                if (productConfiguration.GetBoolean(IsBillingAddressSupported, true))
                {
                    string billingAddress = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_BILLING_ADDRESS, 0);
                    // Billing keys combine form and field IDs with a dot, e.g.
                    // "FEFHDSUM.BILLADDR", with "True" when the field has a value.
                    properties[FORMID_EF + "." + FIELD_BILLING_ADDRESS] = string.IsNullOrEmpty(billingAddress) ? VAL_BLANK : VAL_SET;

                    string billingCity = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_BILLING_CITY, 0);
                    properties[FORMID_EF + "." + FIELD_BILLING_CITY] = string.IsNullOrEmpty(billingCity) ? VAL_BLANK : VAL_SET;

                    string billingState = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_BILLING_STATE, 0);
                    properties[FORMID_EF + "." + FIELD_BILLING_STATE] = string.IsNullOrEmpty(billingState) ? VAL_BLANK : VAL_SET;

                    string billingZipCode = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_BILLING_ZIPCODE, 0);
                    properties[FORMID_EF + "." + FIELD_BILLING_ZIPCODE] = string.IsNullOrEmpty(billingZipCode) ? VAL_BLANK : VAL_SET;
                }

                // All collected properties go out as one EfileSchema event. With every switch off,
                // the event still goes out with an empty property map.
                SendMetrics(EVENT_SCHEMA, properties);
            }
            catch (Exception e)
            {
                Logger.Instance().Error("IRSSchemaHandler::SendIRSMetricsAtEfile - Error in sending IRS Metrics at Efile", e);
            }
        }

        /// <summary>
        /// Update MAC Address on "Save As" operation
        /// </summary>
        public static void UpdateMacAddressOnSaveAs()
        {
            string macAddress = string.Empty;

            try
            {
                var isMacAddressSupported = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(IsMacAddressSupported, true);
                ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();

                if (isMacAddressSupported && taxDataModelService != null)
                {
                    // Save As refreshes the creation MAC field, not the submission one,
                    // overwriting whatever the source return held.
                    macAddress = ExtractMacAddress();

                    taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_MACADDR_CREATE, 0, macAddress);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
            }
        }

        /// <summary>
        /// Update MAC Address at time of initial creation if its not already updated.
        /// </summary>
        public static void UpdateMacAddressAtCreation()
        {
            string macAddress = string.Empty;

            try
            {
                var isMacAddressSupported = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(IsMacAddressSupported, true);
                ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();

                if (isMacAddressSupported && taxDataModelService != null)
                {
                    // At creation the MAC field is filled only when blank, so reopening keeps the
                    // first recorded address.
                    macAddress = taxDataModelService.GetFormFieldValue(FORMID_EF, FIELD_MACADDR_CREATE, 0);
                    if (string.IsNullOrEmpty(macAddress))
                    {
                        macAddress = ExtractMacAddress();

                        taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_MACADDR_CREATE, 0, macAddress);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
            }
        }

        /// <summary>
        /// Update MAC Address at time of Submission.
        /// </summary>
        public static void UpdateMacAddressAtSubmission()
        {
            string macAddress = string.Empty;

            try
            {
                var isMacAddressSupported = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(IsMacAddressSupported, true);
                ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();

                if (isMacAddressSupported && taxDataModelService != null)
                {
                    // Submission always overwrites MACSUB with the current machine's address.
                    macAddress = ExtractMacAddress();

                    taxDataModelService.SetFormFieldValue(FORMID_EF, FIELD_MACADDR_SUBMIT, 0, macAddress);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
            }
        }

        /// <summary>
        /// This method extracts mac addres.
        /// </summary>
        /// <returns>MAC Address</returns>
        private static string ExtractMacAddress()
        {
            string macAddress = string.Empty;

            try
            {
                // Takes the first interface that is up and not loopback and formats its hardware
                // bytes as two-digit upper-case hex joined by colons, e.g. bytes 0A 1B 2C 3D 4E 5F
                // become "0A:1B:2C:3D:4E:5F". With no matching interface, FirstOrDefault returns
                // null.
                macAddress = NetworkInterface.GetAllNetworkInterfaces().Where(nic =>
                            nic.OperationalStatus == OperationalStatus.Up &&
                            nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                            .Select(nic => string.Join(":", nic.GetPhysicalAddress().GetAddressBytes().Select(z => z.ToString("X2")).ToArray())).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex.ToString());
            }

            // Yields null when no interface qualifies, "" when enumeration throws, and "" for an
            // interface with no hardware address.
            return macAddress;
        }

        /// <summary>
        /// Sends metrics.
        /// </summary>
        /// <param name="eventName">Event Name</param>
        /// <param name="properties">Dictionary of Properties</param>
        private static void SendMetrics(string eventName, Dictionary<string, string> properties)
        {
            try
            {
                // Metrics are published as a named event with a null sender and the event name and
                // properties wrapped in MetricsAggregatorEventArgs.
                EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null,
                    new MetricsAggregatorEventArgs(eventName, properties));
            }
            catch (Exception ex)
            {
                // Publish failures are logged here instead of reaching the caller, so metric
                // problems do not interrupt the field updates that call this.
                Logger.Instance().Error($"IRSSchemaHandler::SendMetrics - Error in sending metrics for {eventName}", ex);
            }
        }
    }
}
