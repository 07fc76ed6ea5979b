/*
 * Carries out list, get, save and delete of cloud tax returns against the CFP tax-return service.
 * Each of these four calls follows the same path: check sign-in for its scope, build the endpoint
 * and XML payload with the request builder and validate them, log, POST through the IWebResponse
 * resolved from Ioc, log the reply, then hand the reply to the response builder. The response
 * builder first throws on error bodies and then parses the success shape. Save uses the SBG scope;
 * list, get and delete use QRL. An empty reply becomes NoResult for list and get, false for delete
 * and an exception for save, and save also reports each kind of failure through CloudStoreService
 * metrics.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Security.Authentication;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.CloudStore;
using Intuit.Dalvevik.Wte.Service.TaxDataModel.CFPTaxReturnService;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// An interface to the TurboTax CFP API
    /// </summary>
    public class TaxReturnDataStoreService : ITaxReturnDataStore
    {
        /// <summary>
        /// Created once per service instance and reused by every call on it.
        /// </summary>
        private TaxReturnDataStoreRequestBuilder m_requestBuilder = new TaxReturnDataStoreRequestBuilder();
        private TaxReturnDataStoreResponseBuilder m_responseBuilder = new TaxReturnDataStoreResponseBuilder();

        /// <summary>
        /// The first text is thrown when a save gets an empty reply. The second prefixes the input
        /// and sign-in errors, and the same words are written out literally in the WebException and
        /// generic catch blocks of the save.
        /// </summary>
        private const string NetworkErrorMessageWhileSaving = "Save to Cloud didn't work.\nPlease check your network connection and try again.";
        private const string myErrorSavingToCloudMsg = "Save to Cloud didn't work.\nIt's probably a temporary connection issue. Please try again later.";

        #region ITaxReturnDataStore implementation
        /// <summary>
        /// Implements ITaxReturnDataStore::ListTaxReturnAsync
        /// </summary>
        public async Task<ListTaxReturnsResponse> ListTaxReturnsAsync()
        {
            // Sign-in is checked before any request is built, so a signed-out user gets an
            // AuthenticationException and nothing is sent.
            if (!Ioc.Resolve<IAuthentication>().IsUserSignedIn(ScopeType.QRL))
            {
                string message = "TaxReturnDataStore.ListTaxReturns(): Auth header given by IAuthentication is empty; this means that the user's oAuth token is not valid. User should sign in.";
                Logger.Instance().Error(message);
                throw new AuthenticationException(message);
            }

            // Starts as an empty list so the empty-reply path can return a non-null list. A
            // successful parse replaces it, and the parsed value is null if the body had no list.
            IList<TaxReturnInfo> taxReturns = new List<TaxReturnInfo>();

            Endpoint requestEndpoint = DataStoreUtils.BuildRequestEndpoint(ScopeType.QRL);
            string requestPayload = m_requestBuilder.BuildListReturnsRequestPayload();
            m_requestBuilder.ValidateRequest(requestEndpoint, requestPayload);

            DataStoreUtils.LogRequest("Sending request to CFP API [TaxReturn LIST]", requestEndpoint, requestPayload, true);

            string response = string.Empty;
            // Any exception from the POST reaches the caller unwrapped.
            response = await Ioc.Resolve<IWebResponse>().GetPostResponseAsync(requestEndpoint, requestPayload, Encoding.UTF8).ConfigureAwait(false);
            if (String.IsNullOrEmpty(response))
            {
                string errMsg = string.Format("TaxReturnDataStoreService.ListTaxReturnsAsync(): IWebResponse.GetPostResponseAsync returned null/empty response. \nEndpoint: {0}; RequestPayload: {1}",
                                                requestEndpoint,
                                                DataStoreUtils.FormatPayloadData(requestPayload));
                Logger.Instance().Error(errMsg);

                // return empty tax returns and no result
                return new ListTaxReturnsResponse() { ReturnList = taxReturns, Result = ListTaxReturnsResult.NoResult };
            }
            DataStoreUtils.LogResponse("Received response from CFP API [TaxReturn LIST]", requestEndpoint, response, true);

            // ValidateResponse throws for an error body, so the parse below only sees bodies whose
            // root is not an error shape.
            m_responseBuilder.ValidateResponse(response);
            taxReturns = m_responseBuilder.ParseListReturnsReponse(response);

            // ReturnList may be null here even though Result is Success.
            return new ListTaxReturnsResponse() { ReturnList = taxReturns, Result = ListTaxReturnsResult.Success };
        }


        public async Task<GetTaxReturnResponse> GetTaxReturnAsync(String taxReturnKey)
        {
            // The key is checked before sign-in, so an empty key raises ArgumentException even for
            // a signed-out user.
            if (String.IsNullOrEmpty(taxReturnKey))
            {
                string message = String.Format("TaxReturnDataStore.GetTaxReturn(): Invalid input - Empty taxReturnKey passed in. taxReturnKey = {0}", taxReturnKey);
                Logger.Instance().Error(message);
                throw new ArgumentException(message);
            }

            if (!Ioc.Resolve<IAuthentication>().IsUserSignedIn(ScopeType.QRL))
            {
                string message = "TaxReturnDataStore.GetTaxReturn(): Auth header given by IAuthentication is empty; this means that the user's oAuth token is not valid. User should sign in.";
                Logger.Instance().Error(message);
                throw new AuthenticationException(message);
            }

            TaxReturnDocument taxReturnDoc = null;
            Endpoint requestEndpoint = DataStoreUtils.BuildRequestEndpoint(ScopeType.QRL);
            string requestPayload = m_requestBuilder.BuildGetReturnRequestPayload(taxReturnKey);
            m_requestBuilder.ValidateRequest(requestEndpoint, requestPayload);

            DataStoreUtils.LogRequest("Sending request to CFP API [TaxReturn GET]", requestEndpoint, requestPayload, true);

            string response = string.Empty;
            try
            {
                response = await Ioc.Resolve<IWebResponse>().GetPostResponseAsync(requestEndpoint, requestPayload, Encoding.UTF8).ConfigureAwait(false);
                if (String.IsNullOrEmpty(response))
                {
                    string errMsg = string.Format("TaxReturnDataStoreService.GetTaxReturnAsync(): IWebResponse.GetPostResponseAsync returned null/empty response. \nEndpoint: {0}; RequestPayload: {1}",
                                                    requestEndpoint,
                                                    DataStoreUtils.FormatPayloadData(requestPayload));
                    Logger.Instance().Error(errMsg);

                    // return an empty TaxReturnDocument with NoResult
                    return new GetTaxReturnResponse() { Result = ListTaxReturnsResult.NoResult, TaxReturnDocument = taxReturnDoc };
                }
            }
            catch (System.Net.WebException e)
            {
                Logger.Instance().Error(e);
                throw new Exception("IWebResponse.GetPostResponseAsync threw WebException", e);
            }

            DataStoreUtils.LogResponse("Received response from CFP API [TaxReturn GET]", requestEndpoint, response, true);

            m_responseBuilder.ValidateResponse(response);
            // This is null if the reply lacked document metadata, and Result is still Success.
            taxReturnDoc = m_responseBuilder.ParseGetReturnReponse(response);

            return new GetTaxReturnResponse() { Result = ListTaxReturnsResult.Success, TaxReturnDocument = taxReturnDoc };
        }

        /// <summary>
        /// Creates a return by saving with an empty skipVersion and returns the saved metadata only
        /// on Success. A version conflict yields null, and exceptions from the save propagate to
        /// the caller.
        /// </summary>
        public async Task<TaxReturnInfo> CreateTaxReturnAsync(TaxReturnDocument taxReturnDocument)
        {
            SaveTaxReturnResponse response = await this.SaveTaxReturnAsync(taxReturnDocument, String.Empty).ConfigureAwait(false);
            if (response != null && response.Result == TaxReturnSaveResult.Success)
            {
                return response.ReturnInfo;
            }
            return null;
        }

        /// <summary>
        /// Implements ITaxReturnDataStore::SaveTaxReturn
        /// </summary>
        /// <param name="taxReturnDocument">Encapsulates Tax Return Data & Tax Return Metadata; see TaxReturnInfo.</param>
        public async Task<SaveTaxReturnResponse> SaveTaxReturnAsync(TaxReturnDocument taxReturnDocument, string skipVersion)
        {
            // Validate parameters
            if (taxReturnDocument == null || taxReturnDocument.TaxReturnInfo == null || String.IsNullOrEmpty(taxReturnDocument.TaxMLData))
            {
                // This branch also covers an empty TaxMLData; the message logs all three values.
                string message = "TaxReturnDataStore.SaveTaxReturn(): Invalid input - taxReturnDocument or taxReturnDocument.TaxReturnInfo is NULL. \n";
                message += String.Format("Details: taxReturnDocument = {0}; taxReturnDocument.TaxReturnInfo = {1}; taxReturnDocument.TaxMLData = {2}",
                                            taxReturnDocument, (taxReturnDocument != null && taxReturnDocument.TaxReturnInfo != null ? taxReturnDocument.TaxReturnInfo.ToString() : "null"), (taxReturnDocument != null ? taxReturnDocument.TaxMLData : "null"));

                Logger.Instance().Error(message);
                // Each failure branch records a BackupToCloudFailure metric with its own reason
                // before throwing, so the metrics tell input, sign-in, network, web, data-store
                // and other errors apart.
                CloudStoreService.SendSimpleCloudMetrics("BackupToCloudFailure", "InvalidInputError", this);

                throw new ArgumentException(myErrorSavingToCloudMsg + "\n\n" + message);
            }

            // Save checks the SBG scope, unlike the QRL scope of the other calls, and builds its
            // endpoint for the same scope below.
            if (!Ioc.Resolve<IAuthentication>().IsUserSignedIn(ScopeType.SBG))
            {
                string message = "TaxReturnDataStore.SaveTaxReturn(): Auth header given by IAuthentication is empty; this means that the user's oAuth token is not valid. User should sign in.";
                Logger.Instance().Error(message);
                CloudStoreService.SendSimpleCloudMetrics("BackupToCloudFailure", "AuthenticationEmptyError", this);

                throw new AuthenticationException(myErrorSavingToCloudMsg + "\n\n" + message);
            }

            // If the save request is either Success or Failure it will have a response
            SaveTaxReturnResponse saveResponse = new SaveTaxReturnResponse() { Result = TaxReturnSaveResult.Failure, ReturnInfo = null };

            Endpoint requestEndpoint = DataStoreUtils.BuildRequestEndpoint(ScopeType.SBG);
            // skipVersion goes into the payload as given; CreateTaxReturnAsync passes an empty
            // string.
            string requestPayload = m_requestBuilder.BuildPutReturnRequestPayload(taxReturnDocument, skipVersion);
            m_requestBuilder.ValidateRequest(requestEndpoint, requestPayload);

            string response = string.Empty;
            try
            {
                DataStoreUtils.LogRequest("Sending request to CFP API [TaxReturn PUT]", requestEndpoint, requestPayload, true);
                response = await Ioc.Resolve<IWebResponse>().GetPostResponseAsync(requestEndpoint, requestPayload, Encoding.UTF8).ConfigureAwait(false);
                // This Exception is not a WebException, so it leaves the try unwrapped and reaches
                // the caller with the network message.
                if (String.IsNullOrEmpty(response))
                {
                    string errMsg = string.Format("TaxReturnDataStoreService.SaveTaxReturnAsync(): IWebResponse.GetPostResponseAsync returned null/empty response. \nEndpoint: {0}; RequestPayload: {1}",
                                                    requestEndpoint,
                                                    DataStoreUtils.FormatPayloadData(requestPayload));
                    Logger.Instance().Error(errMsg);
                    CloudStoreService.SendSimpleCloudMetrics("BackupToCloudFailure", "NetworkConnectivityError", this);

                    throw new Exception(NetworkErrorMessageWhileSaving);
                }
            }
            catch (System.Net.WebException e)
            {
                Logger.Instance().Error(e);
                CloudStoreService.SendSimpleCloudMetrics("BackupToCloudFailure", "WebResponseError", this);
                throw new Exception("Save to Cloud didn't work.\nIt's probably a temporary connection issue. Please try again later.\n\n" + "IWebResponse.GetPostResponseAsync threw WebException", e);
            }

            // Validation and parsing sit in their own try so that a VersionConflictException can
            // become a VersionConflict result instead of an exception.
            try
            {
                DataStoreUtils.LogResponse("Received response from CFP API [TaxReturn PUT]", requestEndpoint, response, true);

                m_responseBuilder.ValidateResponse(response);
                saveResponse.ReturnInfo = m_responseBuilder.ParsePutReturnReponse(response);
                saveResponse.Result = TaxReturnSaveResult.Success;

            }
            catch (VersionConflictException e)
            {
                // The conflict arrives as an exception from ValidateResponse. The same body is
                // then parsed again so that ReturnInfo holds the server copy's metadata. This is
                // the only failure path that returns normally.
                Logger.Instance().Warn("CFP Save returned with VersionConflict.");
                Logger.Instance().Warn(e.Message);
                CloudStoreService.SendSimpleCloudMetrics("BackupToCloudStatus", "VersionConflict", this);

                // For version conflicts, we need to extract the TaxReturnInfo of the server's owned copy for version/conflict handling in the UI
                saveResponse.ReturnInfo = m_responseBuilder.ParsePutReturnReponse(response);
                saveResponse.Result = TaxReturnSaveResult.VersionConflict;
            }
            catch (DataStoreException e)
            {
                // Other data-store errors are rethrown with their stack intact, keeping the
                // user-facing message that CreateException chose.
                Logger.Instance().Error(e);
                saveResponse.Result = TaxReturnSaveResult.Failure;

                CloudStoreService.SendSimpleCloudMetrics("BackupToCloudFailure", "DataStoreError", this);
                throw;
            }
            catch (Exception e)
            {
                // Anything else, such as an InvalidOperationException rethrown by ValidateResponse
                // or a parse Exception, is replaced by a new Exception that keeps only the
                // message, not the inner exception.
                Logger.Instance().Error(e);
                saveResponse.Result = TaxReturnSaveResult.Failure;
                CloudStoreService.SendSimpleCloudMetrics("BackupToCloudFailure", "TaxReturnSaveError", this);
                throw new Exception("Save to Cloud didn't work.\nIt's probably a temporary connection issue. Please try again later.\n\n" + e.Message);
            }

            // Reached only with Result set to Success or VersionConflict.
            return saveResponse;
        }


        public async Task<bool> DeleteTaxReturnAsync(String taxReturnKey)
        {
            // Delete uses the QRL scope, like list and get.
            if (!Ioc.Resolve<IAuthentication>().IsUserSignedIn(ScopeType.QRL))
            {
                string message = "TaxReturnDataStore.DeleteTaxReturnAsync(): User is not signed in. The caller of this method should make sure that the user is signed in.";
                Logger.Instance().Error(message);
                throw new AuthenticationException(message);
            }

            Endpoint requestEndpoint = DataStoreUtils.BuildRequestEndpoint(ScopeType.QRL);
            string requestPayload = m_requestBuilder.BuildDeleteReturnRequestPayload(taxReturnKey);
            m_requestBuilder.ValidateRequest(requestEndpoint, requestPayload);

            DataStoreUtils.LogRequest("Sending request to CFP API [TaxReturn DELETE]", requestEndpoint, requestPayload, true);

            string response = string.Empty;
            response = await Ioc.Resolve<IWebResponse>().GetPostResponseAsync(requestEndpoint, requestPayload, Encoding.UTF8).ConfigureAwait(false);
            if (String.IsNullOrEmpty(response))
            {
                string errMsg = string.Format("TaxReturnDataStoreService.DeleteTaxReturnAsync(): IWebResponse.GetPostResponseAsync returned null/empty response. \nEndpoint: {0}; RequestPayload: {1}",
                                                requestEndpoint,
                                                DataStoreUtils.FormatPayloadData(requestPayload));
                Logger.Instance().Error(errMsg);
                // An empty reply gives false rather than an exception.
                return false;
            }
            DataStoreUtils.LogResponse("Received response from CFP API [TaxReturn DELETE]", requestEndpoint, response, true);

            m_responseBuilder.ValidateResponse(response);
            // Returns true only when the body deserializes as a DeleteReturnResponse; error bodies
            // have already thrown in ValidateResponse.
            return m_responseBuilder.ParseDeleteReturnReponse(response);
        }

        #endregion
    }
}
