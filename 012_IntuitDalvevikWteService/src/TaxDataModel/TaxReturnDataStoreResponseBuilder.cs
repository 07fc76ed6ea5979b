/*
 * Turns the XML bodies returned by the CFP tax-return service into model objects or exceptions.
 * The service calls ValidateResponse first on each body; if the root matches one of the two error
 * shapes, it throws the exception that CreateException picks from the error's scope and code. The
 * Parse methods then deserialize the success shape for list, get, put and delete into a
 * TaxReturnInfo list, a TaxReturnDocument, a TaxReturnInfo or a bool, converting metadata through
 * DataStoreUtils.ConvertToTaxReturnInfo. Every parser logs an InvalidOperationException from the
 * serializer and wraps it in a plain Exception, while ValidateResponse rethrows it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Intuit.Dalvevik.Wte.Service.TaxDataModel.CFPTaxReturnService;
using System.IO;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of responses; each method builds its own
    /// reader and serializer.
    /// </summary>
    internal class TaxReturnDataStoreResponseBuilder
    {
        /// <summary>
        /// Returns null whenever it returns at all. A body whose root matches ErrorResponse or
        /// PutReturnErrorResponse ends in a thrown exception, and any other body, including a
        /// success reply, passes through untouched.
        /// </summary>
        public ErrorResponse ValidateResponse(String response)
        {
            Logger.Instance().Info("Cloud.TaxReturnDataStoreResponseBuilder.ValidateResponse.Start");

            ErrorResponse errorResponse = null;
            StringReader stream = null;
            try
            {
                stream = new StringReader(response);
                // Setting XmlResolver to null stops the reader from resolving external entities or
                // DTD references named in the body.
                XmlReader xmlReader = new XmlTextReader(stream) { XmlResolver = null };
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ErrorResponse), "http://cfp.intuit.com/service/taxreturn");
                // CanDeserialize only looks at the current root element's name and namespace, so a
                // non-matching body is skipped without an exception.
                if (xmlSerializer.CanDeserialize(xmlReader))
                {
                    errorResponse = xmlSerializer.Deserialize(xmlReader) as ErrorResponse;
                }
                else
                {
                    // A put-specific error body has its own root, so it is tried second; it is
                    // assignable to ErrorResponse and goes through the same exception mapping.
                    xmlSerializer = new XmlSerializer(typeof(PutReturnErrorResponse), "http://cfp.intuit.com/service/taxreturn");
                    if (xmlSerializer.CanDeserialize(xmlReader))
                    {
                        errorResponse = xmlSerializer.Deserialize(xmlReader) as PutReturnErrorResponse;
                    }
                }

            }
            catch (InvalidOperationException e)
            {
                Logger.Instance().Error("Cloud.TaxReturnDataStoreResponseBuilder.ValidateResponse(): Invalid / incorrect data in the response stream.", e);
                throw;
            }
            finally
            {
                // stream stays null if the StringReader constructor throws on a null response, so
                // this guard keeps the finally block from raising a NullReferenceException that
                // would hide the original exception.
                if (stream != null)
                {
                    stream.Close();
                }
            }

            // If errorResponse is non-null indicates bad author => throw appropriate exception.
            if (errorResponse != null)
            {
                throw CreateException(errorResponse);
            }

            // Reaching this line means errorResponse is null, so the log always shows True.
            Logger.Instance().Info("Cloud.TaxReturnDataStoreResponseBuilder.ValidateResponse(): CFP API Response is valid - " + (errorResponse == null).ToString());
            Logger.Instance().Info("Cloud.TaxReturnDataStoreResponseBuilder.ValidateResponse.End");

            return errorResponse;

        }

        /// <summary>
        /// Treats getting a DeleteReturnResponse object back as success; no field of it is read. A
        /// body with a different root makes Deserialize throw InvalidOperationException, which is
        /// wrapped in a plain Exception rather than turned into false.
        /// </summary>
        public bool ParseDeleteReturnReponse(String response)
        {
            Logger.Instance().Info("Cloud.TaxReturnDataStoreResponseBuilder.ParseDeleteReturnReponse.Start");

            DeleteReturnResponse deleteResponse = null;
            using (StringReader stream = new StringReader(response))
            {
                try
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(DeleteReturnResponse), "http://cfp.intuit.com/service/taxreturn");
                    deleteResponse = xmlSerializer.Deserialize(stream) as DeleteReturnResponse;
                }
                catch (InvalidOperationException e)
                {
                    Logger.Instance().Error("ParseDeleteReturnReponse(): ERROR occurred while parsing the response.", e);
                    throw new Exception("ParseDeleteReturnReponse(): ERROR occurred while parsing the response.", e);
                }
            }

            Logger.Instance().Info("Cloud.TaxReturnDataStoreResponseBuilder.ParseDeleteReturnReponse.End");
            return deleteResponse != null;
        }

        /// <summary>
        /// Returns null when the body lacks documentInformation or when ConvertToTaxReturnInfo
        /// returns null. Otherwise it pairs the converted metadata with the document bytes as text.
        /// </summary>
        public TaxReturnDocument ParseGetReturnReponse(String response)
        {
            Logger.Instance().Info("Cloud.TaxReturnDataStoreResponseBuilder.ParseGetReturnReponse.Start");

            TaxReturnDocument taxReturnDoc = null;
            GetReturnResponse getResponse = null;
            using (StringReader stream = new StringReader(response))
            {
                try
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(GetReturnResponse), "http://cfp.intuit.com/service/taxreturn");
                    getResponse = xmlSerializer.Deserialize(stream) as GetReturnResponse;
                }
                catch (InvalidOperationException e)
                {
                    string message = "ParseGetReturnReponse(): ERROR occurred while parsing the response.";
                    Logger.Instance().Error(message, e);
                    throw new Exception(message, e);
                }
            }

            if (getResponse != null && getResponse.documentInformation != null)
            {
                TaxReturnInfo taxReturnInfo = DataStoreUtils.ConvertToTaxReturnInfo(getResponse.documentInformation);
                if (taxReturnInfo != null)
                {
                    // The document field arrives as bytes and is taken to be UTF-8 when it is
                    // turned into the TaxML string kept on TaxReturnDocument.
                    string taxMLData = System.Text.Encoding.UTF8.GetString(getResponse.document);
                    taxReturnDoc = new TaxReturnDocument() { TaxReturnInfo = taxReturnInfo, TaxMLData = taxMLData };
                }
            }

            Logger.Instance().Info("Cloud.TaxReturnDataStoreResponseBuilder.ParseGetReturnReponse.End");

            return taxReturnDoc;
        }

        /// <summary>
        /// Handles both outcomes of a put. A success body yields the saved return's metadata, and a
        /// PutReturnErrorResponse body yields the server's current metadata that it carries. Null
        /// comes back when the root matches neither shape or the matched body has no
        /// documentInformation.
        /// </summary>
        public TaxReturnInfo ParsePutReturnReponse(String response)
        {
            Logger.Instance().Info("Cloud.TaxReturnDataStoreResponseBuilder.ParsePutReturnReponse.Start");

            TaxReturnInfo currTaxReturnInfo = null;
            using (StringReader stream = new StringReader(response))
            {
                try
                {
                    XmlReader xmlReader = new XmlTextReader(stream) { XmlResolver = null };
                    XmlSerializer putReturnSerializer = new XmlSerializer(typeof(PutReturnResponse), "http://cfp.intuit.com/service/taxreturn");
                    // Testing the root before deserializing lets the success and error shapes
                    // share one reader, with no exception when the first guess is wrong.
                    if (putReturnSerializer.CanDeserialize(xmlReader))
                    {
                        PutReturnResponse putResponse = putReturnSerializer.Deserialize(xmlReader) as PutReturnResponse;
                        if (putResponse != null && putResponse.documentInformation != null)
                        {
                            currTaxReturnInfo = DataStoreUtils.ConvertToTaxReturnInfo(putResponse.documentInformation);
                        }
                    }
                    else
                    {
                        putReturnSerializer = new XmlSerializer(typeof(PutReturnErrorResponse), "http://cfp.intuit.com/service/taxreturn");
                        if (putReturnSerializer.CanDeserialize(xmlReader))
                        {
                            PutReturnErrorResponse putErrorResponse = putReturnSerializer.Deserialize(xmlReader) as PutReturnErrorResponse;

                            // The following if-statement handles VersionConflict. In case of 409-VersionConflict, the response 
                            // will contain the metadata of the current version(owned by the server).
                            if (putErrorResponse != null && putErrorResponse.documentInformation != null)
                            {
                                currTaxReturnInfo = DataStoreUtils.ConvertToTaxReturnInfo(putErrorResponse.documentInformation);
                            }
                        }
                    }

                }
                catch (InvalidOperationException e)
                {
                    string message = "ParsePutReturnReponse(): ERROR occurred while parsing the response.";
                    Logger.Instance().Error(message, e);
                    throw new Exception(message, e);
                }
            }

            Logger.Instance().Info("Cloud.TaxReturnDataStoreResponseBuilder.ParsePutReturnReponse.End");
            return currTaxReturnInfo;
        }

        /// <summary>
        /// Returns null when the body has no documentInformationList, and an empty list when the
        /// list is present but has no entries. Each entry is converted in order and added without
        /// filtering, so the result has one item per DocumentInformation.
        /// </summary>
        public IList<TaxReturnInfo> ParseListReturnsReponse(String response)
        {
            Logger.Instance().Info("Cloud.TaxReturnDataStoreResponseBuilder.ParseListReturnsReponse.Start");

            IList<TaxReturnInfo> currTaxReturns = null;
            
            ListReturnsResponse listResponse = null;
            using (StringReader stream = new StringReader(response))
            {
                try
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(ListReturnsResponse), "http://cfp.intuit.com/service/taxreturn");
                    listResponse = xmlSerializer.Deserialize(stream) as ListReturnsResponse;
                }
                catch (InvalidOperationException e)
                {
                    string message = "ParseListReturnReponse(): ERROR occurred while parsing the response.";
                    Logger.Instance().Error(message, e);
                    throw new Exception(message, e);
                }
            }

            if (listResponse != null)
            {
                IList<DocumentInformation> taxReturns = listResponse.documentInformationList;
                if (taxReturns != null)
                {
                    currTaxReturns = new List<TaxReturnInfo>();
                    foreach (DocumentInformation taxReturn in taxReturns)
                    {
                        currTaxReturns.Add(DataStoreUtils.ConvertToTaxReturnInfo(taxReturn));
                    }
                }
            }

            Logger.Instance().Info("Cloud.TaxReturnDataStoreResponseBuilder.ParseListReturnsReponse.End");
            return currTaxReturns;
        }

        /// <summary>
        /// Maps an error body to an exception by scope, then by numeric code. Upper-casing the
        /// scope makes "taxreturn" and "TaxReturn" match alike. The same code can mean different
        /// things in different scopes: code 1002 under CORE gives an
        /// AuthenticationDataStoreException, but under TAXRETURN it gives a DataStoreException for
        /// a missing return. Any unknown scope or code falls back to a DataStoreException with the
        /// generic network message.
        /// </summary>
        private Exception CreateException(ErrorResponse errorResponse)
        {
            // ValidateResponse only calls this with a non-null body; a null body gets a bare
            // Exception.
            if (errorResponse == null)
            {
                return new Exception();
            }
            
            Exception exception = null;
            int errorStatusCode = errorResponse.errorStatus.code;
            switch (errorResponse.errorStatus.scope.ToUpper())
            {
                case "CORE":
                    switch (errorStatusCode)
                    {
                        case 1001:
                            exception = new AuthenticationDataStoreException(errorResponse, "Unable to sign you into Cloud.\nPlease check your sign-in info and try again.");
                            break;
                        case 1002:
                            exception = new AuthenticationDataStoreException(errorResponse, DataStoreConstants.AuthorizationError);
                            break;
                        // VersionConflict
                        case 1008:
                        case 1009:
                            exception = new VersionConflictException(errorResponse, "A conflicting version of this tax return exists in the cloud; Resolve the conflict and proceed.");
                            break;
                        default:
                            exception = new DataStoreException(errorResponse, DataStoreConstants.GenericNetworkErrorMessage);
                            break;
                    }
                    break;

                case "TAXRETURN":
                    switch (errorStatusCode)
                    {
                        case 1012: // VersionConflict
                            exception = new VersionConflictException(errorResponse, "A conflicting version of this tax return exists in the cloud; Resolve the conflict and proceed.");
                            break;

                        case 1002: // Unable to open doc for missing entity key
                            exception = new DataStoreException(errorResponse, "The specified tax return could not be found. Make sure that a valid entity key has been passed in.");
                            break;
                        case 1015:
                            exception = new BadRequestException(errorResponse, "An invalid request was sent to TurboTax TaxReturn service. Check the request parameters and try again.");
                            break;
                        // Example: scope "TaxReturn" with code 1040046 is upper-cased to TAXRETURN
                        // and lands here, yielding an EntitlementRuleException with the
                        // save-expired text; code 1040047 yields the access-expired text.
                        case 1040046:
                            exception = new EntitlementRuleException(errorResponse, DataStoreConstants.SaveNewReturnEntitlementExpired);
                            break;
                        case 1040047:
                            exception = new EntitlementRuleException(errorResponse, DataStoreConstants.TaxReturnEntitlementExpired);
                            break;
                        default:
                            exception = new DataStoreException(errorResponse, DataStoreConstants.GenericNetworkErrorMessage);
                            break;
                    }
                    break;
                case "DATAPLATFORM":
                    // Within DATAPLATFORM, only code 111011 is treated as an authorization
                    // failure; every other code is reported as a network problem.
                    if (errorStatusCode == 111011)
                    {
                        exception = new AuthenticationDataStoreException(errorResponse, DataStoreConstants.AuthorizationError);
                    }
                    else
                    {
                        exception = new DataStoreException(errorResponse, DataStoreConstants.GenericNetworkErrorMessage);
                    }
                    break;
                default:
                    exception = new DataStoreException(errorResponse, DataStoreConstants.GenericNetworkErrorMessage);
                    break;
            }


            return exception;
        }
    }
}
