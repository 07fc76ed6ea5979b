namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Authentication;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.Net;
    using Intuit.Dalvevik.Wte.Service.Authentication;
    using Intuit.Dalvevik.Wte.Service.Entitlement;
    using Intuit.Dalvevik.Wte.Service.Outline;
    using Intuit.Dalvevik.Wte.Service.TaxDataModel.CFPTaxReturnService;
    using Intuit.Dalvevik.Wte.Kernel.Config;

    public static class DataStoreUtils
    {
        public static Endpoint BuildRequestEndpoint(ScopeType accessScopeType)
        {
            Endpoint endpoint = EndpointBuilder.EndpointFromConfigDefault(ConfigConst.ProductUrlConfiguration, DataStoreConstants.CFPTaxReturnServiceEndpoint);
            if (string.IsNullOrEmpty(endpoint.Address))
            {
                throw new Exception(string.Format("BuildRequestEndpoint: Invalid endpoint defined in configuration {0}", DataStoreConstants.CFPTaxReturnServiceEndpoint));
            }

            string authHandler = Ioc.Resolve<IAuthentication>().GetAuthHeader(accessScopeType);
            if (string.IsNullOrEmpty(authHandler))
            {
                throw new AuthenticationException("BuildRequestEndpoint: Auth header given by IAuthentication is empty; this means that the user's oAuth token is not valid. User should sign in.");
            }

            AddRequestHeaders(endpoint, authHandler);

            return endpoint;
        }

        public static Endpoint BuildRequestEndpointForUserExperience(ScopeType accessScopeType, string taxReturnID, string httpMethod)
        {
            Endpoint endpoint = EndpointBuilder.EndpointFromConfigDefault(ConfigConst.ProductUrlConfiguration, DataStoreConstants.CFPTaxReturnServiceEndpointForUserExperienceDocument);
            if (string.IsNullOrEmpty(endpoint.Address))
            {
                throw new Exception(string.Format("BuildRequestEndpoint: Invalid endpoint defined in configuration {0}", DataStoreConstants.CFPTaxReturnServiceEndpointForUserExperienceDocument));
            }

            endpoint.Address = string.Format(endpoint.Address, taxReturnID);
            endpoint.BasicHttpBinding.Method = httpMethod;

            string authHandler = Ioc.Resolve<IAuthentication>().GetAuthHeader(accessScopeType);
            if (string.IsNullOrEmpty(authHandler))
            {
                throw new AuthenticationException("BuildRequestEndpoint: Auth header given by IAuthentication is empty; this means that the user's oAuth token is not valid. User should sign in.");
            }

            AddRequestHeaders(endpoint, authHandler);

            return endpoint;
        }

        public static string GetDeviceID()
        {
            IEntitlementService entitlementservice = Ioc.TryResolve<IEntitlementService>();
            if (entitlementservice != null)
            {
                return entitlementservice.MachineId;
            }

            return "Unknown";
        }

        private static void AddRequestHeaders(Endpoint endpoint, string authHeader)
        {
            endpoint.BasicHttpBinding.CustomHeadersList.Add("Authorization: " + authHeader);

            string appId = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString(DataStoreConstants.ApplicationIDKey);
            string offeringId = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString(DataStoreConstants.OfferingIDKey);

            endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_appid:" + appId);

            endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_offeringid:" + offeringId);

            // Country
            endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_country:" + DataStoreConstants.CountryID);

            // Locale
            endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_locale:" + DataStoreConstants.Locale);

            // RequestId: used for debug
            endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_requestid:" + Guid.NewGuid().ToString());

            // tid - transaction id used by server-side to log transaction
            endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_tid:" + Guid.NewGuid().ToString());

            // device id - which device is being used to access the data
            endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_deviceId:" + DataStoreUtils.GetDeviceID());

            // offering version - version of native offering calling the service
            endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_offeringVersion:" + System.Reflection.Assembly.GetCallingAssembly().GetName().Version.ToString());

            // interface version - version of the interface itself
            endpoint.BasicHttpBinding.CustomHeadersList.Add("interface.version:" + DataStoreConstants.InterfaceVersion);
        }

        public static TaxReturnInfo ConvertToTaxReturnInfo(DocumentInformation docInfo)
        {
            if (docInfo == null)
            {
                return null;
            }

            string lastModifiedDate;
            using (StringWriter sw = new StringWriter())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(DateTime));
                serializer.Serialize(sw, docInfo.version);
                lastModifiedDate = XElement.Parse(sw.ToString()).Value;
            }

            TaxDocumentFormat format;
            switch (docInfo.format)
            {
                case FormatEnum.xml:
                    format = TaxDocumentFormat.Xml;
                    break;
                case FormatEnum.pdf:
                    format = TaxDocumentFormat.Pdf;
                    break;
                default:
                    format = TaxDocumentFormat.Native;
                    break;
            }

            DateTime parsedLastModifiedDate;
            DateTime.TryParse(lastModifiedDate, out parsedLastModifiedDate);

            ApplicationID appID = (docInfo.applicationId == DataStoreConstants.DefaultAppID) ? ApplicationID.WTE : ApplicationID.iLBox;

            string parsedFormSetID = Enum.GetName(typeof(FormSetId), docInfo.formSetId) ?? Enum.GetName(typeof(FormSetId), FormSetId.US1040PER);

            return new TaxReturnInfo()
            {
                Key = docInfo.key,
                Name = docInfo.name,
                TaxYear = docInfo.taxYear,
                Version = lastModifiedDate,
                Format = format,
                LastModifiedDate = parsedLastModifiedDate,
                ApplicationID = appID,
                DeviceID = docInfo.deviceId,
                DeviceName = docInfo.deviceName,
                FormsetID = parsedFormSetID
            };
        }

        public static DocumentInformation ConvertToDocumentInformation(TaxReturnInfo taxReturnInfo)
        {
            if (taxReturnInfo == null)
            {
                return null;
            }

            DocumentInformation docInfo = new DocumentInformation();

            if (!string.IsNullOrEmpty(taxReturnInfo.Key))
            {
                docInfo.key = taxReturnInfo.Key;
            }

            if (!string.IsNullOrEmpty(taxReturnInfo.Version))
            {
                docInfo.version = DataStoreUtils.ConvertToDateTime(taxReturnInfo.Version);
                docInfo.versionSpecified = true;
            }

            FormatEnum format;
            switch (taxReturnInfo.Format)
            {
                case TaxDocumentFormat.Xml:
                    format = FormatEnum.xml;
                    break;
                case TaxDocumentFormat.Pdf:
                    format = FormatEnum.pdf;
                    break;
                default:
                    format = FormatEnum.bin;
                    break;
            }

            FormSetId parsedFormSetID;
            Enum.TryParse(taxReturnInfo.FormsetID, out parsedFormSetID);

            docInfo.name = taxReturnInfo.Name;
            docInfo.taxYear = taxReturnInfo.TaxYear;
            docInfo.deviceId = taxReturnInfo.DeviceID;
            docInfo.deviceName = taxReturnInfo.DeviceName;
            docInfo.formSetId = parsedFormSetID;
            docInfo.formSetIdSpecified = true;
            docInfo.format = format;
            docInfo.formatSpecified = true;
            docInfo.applicationId = DataStoreConstants.DefaultAppID;
            docInfo.applicationIdSpecified = true;
            docInfo.saveType = DataStoreConstants.DefaultSaveType;
            docInfo.saveTypeSpecified = true;

            return docInfo;
        }

        public static DateTime ConvertToDateTime(string dateTimeString)
        {
            string xmlDateString = string.Format("<dateTime>{0}</dateTime>", dateTimeString);
            DateTime dt = DateTime.UtcNow;
            using (TextReader tr = new StringReader(xmlDateString))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(DateTime));
                try
                {
                    dt = (DateTime)serializer.Deserialize(tr);
                }
                catch (Exception e)
                {
                    Logger.Instance().Warn("DataStoreUtils.ConvertToDocumentInformation():: DateTime de-serialization of version failed. DateTime string = " + dateTimeString, e);
                }
            }

            return dt;
        }

        public static void LogRequest(string title, Endpoint endPoint, string requestData, bool isAsync = false)
        {
            LogRequestOrResponse(title, endPoint, requestData, false, isAsync);
        }

        public static void LogResponse(string title, Endpoint endPoint, string responseData, bool isAsync = false)
        {
            LogRequestOrResponse(title, endPoint, responseData, true, isAsync);
        }

        private static void LogRequestOrResponse(string title, Endpoint endPoint, string data, bool isResponse, bool isAsync = false)
        {
            data = DataStoreUtils.FormatPayloadData(data);

            title += string.Format("Endpoint Address: {0}", endPoint.Address);
            if (isAsync)
            {
                Ioc.Resolve<IEasyStepDebugTrace>().PostWebTransactionAsync(title, isResponse, WebDataSource.CFP, data, WebDataType.XML);
            }
            else
            {
                Ioc.Resolve<IEasyStepDebugTrace>().PostWebTransaction(title, isResponse, WebDataSource.CFP, data, WebDataType.XML);
            }

            string msg = string.Format(">>> [Title]: {0}\n >>>[Data]: {1}", title, data);
            Logger.Instance().Debug(msg); 
        }

        public static string FormatPayloadData(string data)
        {
            if (data.Contains("</document>"))
            {
                System.Text.RegularExpressions.Regex expr = new System.Text.RegularExpressions.Regex(@"<document(\sxml.*>|>).*</document>");
                var matches = expr.Match(data);

                if (matches.Success)
                {
                    var match = matches.Captures[0];
                    data = data.Remove(match.Index, match.Length);
                }
            }

            return data;
        }
    }
}
