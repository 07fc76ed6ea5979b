/*
 * Collects a sanitized copy of the open tax return and the local log files, uploads them so an
 * agent can inspect them, and returns either a record or case number as text or a message for the
 * user. sendDiagnosticFiles saves the sanitized return, checks that the reachability host
 * resolves, then calls uploadDiagnotsticFiles. That method zips the logs through
 * CollectAndZipLogFiles, AddFileToZip and CopyStream, and passes both byte arrays to
 * AddUsingFileContents. AddUsingFileContents either posts an XML record to the record-upload
 * endpoint or, in document-service mode, runs sendToDocumentService, which loads credentials into
 * instance fields and then calls getAccessTicket, getAccessPersona and uploadToFDP in that order.
 * Inner methods report failure as -1 or an empty string, and sendDiagnosticFiles turns every
 * exception into a user message. setFeatureFlow must run before an upload for document-service
 * mode to be chosen.
 */
namespace Intuit.Dalvevik.Wte.Service.Reporter.Reporter
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Text;
    using System.Xml.XPath;
    using System.Windows;
    using System.IO;
    using System.IO.Packaging;
    using System.Xml.Serialization;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Net;
    using Intuit.Dalvevik.Map.UI;
    using Intuit.Dalvevik.Map.UI.Wpf;
    using Diagnostic;
    using Intuit.Dalvevik.Wte.UseCase;
    using Intuit.Dalvevik.Wte.Persistence;
    using Intuit.Dalvevik.Wte.Service;
    using Intuit.Dalvevik.Wte.Service.Notification;
    using Intuit.Dalvevik.Wte.Service.Net;
    using Intuit.Dalvevik.Wte.Service.TaxPersistence;
    using Intuit.Dalvevik.Wte.Service.Reporter.Reporter.WPF;
    using Intuit.Dalvevik.Wte.Kernel.Config;
    using Intuit.Dalvevik.Wte.Service.Pmcs;
    using Intuit.Dalvevik.LoggerWindows;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Service that collects and uploads diagnostic files
    /// </summary>
    public class DiagnosticService : IDiagnosticService
    {
        /// <summary>
        /// The extension and a fixed year text are appended to the generated sanitized name in
        /// AddUsingFileContents to form the attachment's file name.
        /// </summary>
        private const string myTaxFileExtension = ".tax";
        private const string myLogFileName = "Log";
        private const string myLogFileExtension = ".zip";
        /// <summary>
        /// This is not a constant: AddUsingFileContents replaces it with a new GUID-based name on
        /// every record upload, so the value here only holds until the first upload.
        /// </summary>
        private string myTaxFileName = "Sanitized";
        private const short myHours = 1;

        // Quickbase
        private const int myFIDIncidenceNum = 6;
        /// <summary>
        /// Field ids written into the fid attribute of the XML record: the sanitized return goes in
        /// field 7 and the zipped logs in field 8.
        /// </summary>
        private const int myFIDTaxFile = 7;
        private const int myFIDLogFile = 8;
        private const int myFIDNotes = 10;

        // fixed file version for Quickbase
        private const int myFileVersion = 0;

        // Buffer size.
        private const long myBufferSize = 4096;

        // temp zip file
        private const string myTempZipFile = "TurboTax_Logs_Temp.zip";

        // Uri to TurboTax Online's Quick Base credentials
        private Uri myQuickBaseUri = new Uri("https://corp.quickbase.example");
        /// <summary>
        /// Returned when the HTTP layer reports that the connection failed its security check, and
        /// also passed to WebError.WarnIfConnectionNotSecure.
        /// </summary>
        private const string kErrorConnectionUnsecured = "We're unable to send your diagnostic file because your connection is not secure. A secure connection is necessary to keep your information safe.";
        /// <summary>
        /// Set only by setFeatureFlow, and nothing in this class sets it back to false, so once
        /// document-service mode is on it stays on for this instance.
        /// </summary>
        private bool isDocServiceUpload = false;
        /// <summary>
        /// A label only: it is put in front of the cloud log entries and does not decide which
        /// upload path runs.
        /// </summary>
        private string UploadMode = "Quickbase";
        /// <summary>
        /// Tag attached to every cloud log entry written by this class.
        /// </summary>
        private string loggerTag = "DiagnosticFile";
        /// <summary>
        /// Set the app id, auth key, username, password as per the environment used.
        /// </summary>
        private string authKey = string.Empty;
        /// <summary>
        /// Credentials and identifiers that sendToDocumentService fills in before the access and
        /// upload calls read them to build headers and request bodies.
        /// </summary>
        private string password = string.Empty;
        private string appId = string.Empty;
        private string username = string.Empty;
        private string audiences = string.Empty;
        private string maxlife = string.Empty;
        private string realmId = string.Empty;
        /// <summary>
        /// Divisor that turns a byte count into megabytes for the upload-size log entry; for
        /// example, 524288 bytes gives 0.5.
        /// </summary>
        private readonly float megaByte = 1024 * 1024;
        /// <summary>
        /// Fixed value sent in the originating-ip header of every document-service request.
        /// </summary>
        const string intuitOriginatingIp = "127.0.0.1";
        /// <summary>
        /// Multipart delimiter for uploadToFDP. The payload part is base64 text, which never
        /// contains '-', so a delimiter line starting with "--" cannot appear inside it.
        /// </summary>
        const string boundary = "A123x";
        /// <summary>
        /// Keys looked up in each feature notification's JSON payload. Each value is the base64
        /// form of AES-encrypted UTF-8 text.
        /// </summary>
        const string encryptedSystemUserPassword = "encryptedSystemUserPassword";
        const string encryptedTurboTaxServiceAppSecret = "encryptedTurboTaxServiceAppSecret";
        const string encryptedSystemUsername = "encryptedSystemUsername";

        /// <summary>
        /// Shows the dialog for Diagnostic Feature
        /// </summary>
        public void showDialogForDiagnosticFeature(TaxDataModel.PersistTaxReturnProjectContext context)
        {
            // The dialog is wrapped in a prompt proxy and published as a command; the command's
            // subscriber is what actually shows it.
            WpfDialogPromptProxy dialog = new WpfDialogPromptProxy(new DiagnosticsDialog(context));
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", dialog, new EventArgs());
        }

        /// <summary>
        /// This method calls all the other methods to create and send the diagnostic files to agent
        /// </summary>
        /// <param name="context">this PersistTaxReturnProjectContext</param>
        /// <returns>status of uploading the logs</returns>
        public string sendDiagnosticFiles(TaxDataModel.PersistTaxReturnProjectContext context, bool alsoSaveSanitizedFile)
        {
            // Opens a progress indicator keyed "savesanitizedreturn". The same key is published
            // again without text at the end of the method to close it.
            var progressEventArgs = new ProgressEventArgs("savesanitizedreturn", "Removing Personal Information...", true)
            {
                Manual = false
            };
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.Progress", this, progressEventArgs);
            string statusMessage = "";
            try
            {
                byte[] taxFileContents = null;
                // Writes the sanitized return to context.PersistenceName and then reads that file
                // back whole, so the upload works on these saved bytes rather than on the live
                // return.
                TaxContainerPersistenceService.Instance.PersistDiagnosticTaxReturnProject(context);
                taxFileContents = File.ReadAllBytes(context.PersistenceName);
                // check domain is accessible
                System.Uri baseEndpointUri = new System.Uri(ConfigManager.GetString(ConfigConst.WntaConfiguration, "DiagnosticFile.ReachabilityUri", "https://www.taxvendor.example"));
                // Any nonzero result from the resolver check counts as unreachable and returns the
                // connectivity message without trying an upload.
                if (CommonUtils.CommonUtils.DNSResolverCheckService.IsDomainDNSResolvable(baseEndpointUri.Host) != 0)
                {
                    statusMessage = "Cannot connect to the server. Please check your Internet and try again";
                    return statusMessage;
                }

                // On success this is the record or case id as text. A failed upload arrives as an
                // exception from uploadDiagnotsticFiles and is handled by one of the catch blocks
                // below.
                statusMessage = uploadDiagnotsticFiles(taxFileContents);
            }
            catch (InvalidOperationException ex)
            {
                // Invalid-operation and null-argument failures from saving or reading the return
                // are shown to the user as an unrecognized tax file.
                Logger.Instance().Error("InvalidOperationException" + ex.Message);
                LoggerUtil.CloudLoggingError(loggerTag,UploadMode+ " " + ex.Message);
                statusMessage = "Error occurred while processing. File you opened is not recognized as a tax return or you opened a return that was created in a different TurboTax product or previous year TurboTax.";
            }
            catch (ArgumentNullException ex)
            {
                Logger.Instance().Debug("ArgumentNullException: " + ex.Message);
                LoggerUtil.CloudLoggingError(loggerTag, UploadMode + " " + ex.Message);
                statusMessage = "Error occurred while processing. File you opened is not recognized as a tax return or you opened a return that was created in a different TurboTax product or previous year TurboTax.";
            }
            catch (ServiceOperationException exception)
            {
                // Both branches log the exception and return the same unrecognized-file message;
                // the inner-exception test only decides which branch runs.
                if (exception.InnerException != null &&
                    (exception.InnerException is IOException || exception.InnerException is UnauthorizedAccessException || exception.InnerException is System.Security.SecurityException))
                {
                    Logger.Instance().Error(exception);
                    LoggerUtil.CloudLoggingError(loggerTag, UploadMode + " " + exception.Message);
                    statusMessage = "Error occurred while processing. File you opened is not recognized as a tax return or you opened a return that was created in a different TurboTax product or previous year TurboTax.";
                }
                else
                {
                    Logger.Instance().Error(exception);
                    LoggerUtil.CloudLoggingError(loggerTag, UploadMode + " " + exception.Message);
                    statusMessage = "Error occurred while processing. File you opened is not recognized as a tax return or you opened a return that was created in a different TurboTax product or previous year TurboTax.";
                }
            }
            catch (Intuit.Jalrato.Map.Core.Net.HttpException exception)
            {
                // An insecure connection gets its own message and a warning. The check applies
                // only when the inner exception is a WebException.
                if (exception.InnerException != null &&
                    exception.InnerException is WebException &&
                    WebError.IsConnectionNotSecure(exception.InnerException))
                {
                    statusMessage = kErrorConnectionUnsecured;
                    WebError.WarnIfConnectionNotSecure(
                        exception.InnerException,
                        kErrorConnectionUnsecured);
                }
                else if (exception.InnerException != null &&
                    exception.InnerException is WebException &&
                    (exception.WebExceptionStatus == WebExceptionStatus.NameResolutionFailure ||
                    exception.WebExceptionStatus == WebExceptionStatus.ConnectFailure ||
                    exception.WebExceptionStatus == WebExceptionStatus.ReceiveFailure ||
                    exception.WebExceptionStatus == WebExceptionStatus.SendFailure))
                {
                    // Specific case when system is not connected to network
                    Logger.Instance().Debug("Exception occurred: " + exception.Message + "; WebExceptionStatus: " + exception.WebExceptionStatus.ToString());
                    // Name-resolution, connect, send and receive failures are treated as the
                    // machine being offline and get the try-again-later message.
                    LoggerUtil.CloudLoggingError(loggerTag, UploadMode + " Exception Occurred " + exception.Message + "; WebExceptionStatus: " + exception.WebExceptionStatus.ToString());
                    statusMessage = "Cannot connect to the server. Please check your Internet and try again later.";
                }
                else
                {
                    // Any other HTTP failure gets a generic server-connection message.
                    Logger.Instance().Debug("Exception occurred: " + exception.Message);
                    LoggerUtil.CloudLoggingError(loggerTag, UploadMode+" "+exception.Message);
                    statusMessage = "Error occured while connecting to server.";
                }
            }
            catch (Exception exception)
            {
                // This general handler also catches the plain exception that
                // uploadDiagnotsticFiles throws when an upload returns -1, so a failed upload is
                // shown with the generic processing message.
                Logger.Instance().Debug("Exception occurred: " + exception.Message);
                LoggerUtil.CloudLoggingError(loggerTag, UploadMode + " " + exception.Message);
                statusMessage = "Error occurred while processing. File you opened is not recognized as a tax return or you opened a return that was created in a different TurboTax product or previous year TurboTax.";
            }

            try
            {
                // Runs once the upload block has finished or its exception has been handled. The
                // saved sanitized file is removed unless the caller asked to keep it, and a failed
                // delete is only logged and does not change the returned message.
                if (!alsoSaveSanitizedFile)
                {
                    File.Delete(context.PersistenceName);
                }
            }
            catch (IOException ex)
            {
                Logger.Instance().Error("IO Exception occurred while deleting the temporary sanitized file : " + ex.Message);
                LoggerUtil.CloudLoggingError(loggerTag, UploadMode + " " + ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Exception occurred while deleting the temporary sanitized file : " + ex.Message);
                LoggerUtil.CloudLoggingError(loggerTag, UploadMode + " " + ex.Message);
            }
            // Closes the progress indicator opened at the start of the method.
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.Progress", this, new ProgressEventArgs("savesanitizedreturn"));
            return statusMessage;
        }

        /// <summary>
        /// checks if upload to Document service is enabled
        /// </summary>
        /// <returns>bool value</returns>
        public bool isDocServiceEnabled()
        {
            // Returns the flag set by setFeatureFlow, which stays false until that method has
            // found the feature enabled.
            return isDocServiceUpload;
        }

        /// <summary>
        /// Check for PMCS flag
        /// </summary>
        public void setFeatureFlow()
        {
            NotificationService.Instance.Refresh();
            // When the diagnosticfileupload feature is on, later uploads go through
            // sendToDocumentService instead of the XML record upload. When it is off, the current
            // mode is left unchanged.
            if (Pmcs.FeatureState("diagnosticfileupload", true))
            {
                isDocServiceUpload = true;
                UploadMode = "Document Service";
            }
            LoggerUtil.CloudLoggingInfo(loggerTag, "Upload mode is " + UploadMode);
        }

        /// <summary>
        /// Calls access service for access token
        /// </summary>
        /// <returns>string repsonse with access token</returns>
        string getAccessTicket()
        {
            try
            {
                // Builds the access-ticket endpoint from product URL configuration. A null
                // endpoint is logged and gives an empty result.
                Endpoint epAccessTicket = EndpointBuilder.EndpointFromConfig(
                    ConfigConst.ProductUrlConfiguration,
                    "Endpoint.AccessTicket");
                if (epAccessTicket != null)
                {
                    // A new GUID for each request is sent as a transaction-id header and written
                    // into the log lines below, so one call can be matched across both sides.
                    string intuitTid = System.Guid.NewGuid().ToString();
                    epAccessTicket.Address = string.Format(epAccessTicket.Address);
                    epAccessTicket.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders() { ContentType = "application/json" };
                    // Authenticates the application with appId and authKey, which
                    // sendToDocumentService must have loaded first.
                    epAccessTicket.BasicHttpBinding.CustomHeadersList.Add(string.Format("Authorization: Intuit_IAM_Authentication intuit_appid={0}, intuit_app_secret={1}", appId, authKey));
                    epAccessTicket.BasicHttpBinding.CustomHeadersList.Add("intuit_originatingip: " + intuitOriginatingIp);
                    epAccessTicket.BasicHttpBinding.CustomHeadersList.Add("intuit_tid: " + intuitTid);
                    // The body carries the system user's name and password, the configured
                    // audience, and the maximum ticket lifetime.
                    string postdata = "{\"username\":\"" + username + "\",\"password\":\"" + password + "\",\"audiences\":[\"" + audiences + "\"],\"maxLifeSeconds\":\"" + maxlife + "\"}";
                    Intuit.Dalvevik.Map.Net.WebResult result = Intuit.Dalvevik.Map.Factory.Ioc.TryResolve<Intuit.Dalvevik.Map.Net.IWebResponse>().GetPostResponseWithStatus(epAccessTicket, postdata, Encoding.UTF8);
                    int resultStatus = (int)result.Status;
                    // Only a non-empty body with exactly HTTP 200 counts as success. Anything else
                    // is logged with its status, body and transaction id and returns an empty
                    // string, which the caller treats as failure.
                    if (string.IsNullOrEmpty(result.Response) || result.Status != HttpStatusCode.OK)
                    {
                        LoggerUtil.CloudLoggingError(loggerTag, UploadMode + string.Format(" Error from access service with status code as {0} with response as {1} and intuit_tid={2}", resultStatus.ToString(), result.Response, intuitTid));
                        return string.Empty;
                    }
                    else
                    {
                        LoggerUtil.CloudLoggingInfo(loggerTag, UploadMode + string.Format(" Success from access service with status code as {0} with intuit_tid={1}", resultStatus.ToString(), intuitTid));
                    }
                    // The ticket is the offlineTicket property of the JSON response. A body that
                    // is not JSON or lacks that property throws, is caught below, and ends as an
                    // empty string.
                    return (JObject.Parse(result.Response).GetValue("offlineTicket")).ToString();
                }
                else
                {
                    LoggerUtil.CloudLoggingError(loggerTag, UploadMode + " Error in getAccessTicket function in EndpointBuilder.EndpointFromConfig");
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Every failure in this method ends as an empty string rather than an exception.
                LoggerUtil.CloudLoggingError(loggerTag, UploadMode + string.Format(" Error in getAccessTicket function with exception: {0}", ex.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// Calls persona service for access token
        /// </summary>
        /// <param name="token">input the access token obtained from access service</param>
        /// <returns>string repsonse with access persona token</returns>
        string getAccessPersona(string token)
        {
            try
            {
                Endpoint epAccessPersona = EndpointBuilder.EndpointFromConfig(
                    ConfigConst.ProductUrlConfiguration,
                    "Endpoint.AccessPersona");
                if (epAccessPersona != null)
                {
                    // As in getAccessTicket, each call gets its own GUID for the transaction-id
                    // header and the log entries.
                    string intuitTid = System.Guid.NewGuid().ToString();
                    epAccessPersona.Address = string.Format(epAccessPersona.Address);
                    epAccessPersona.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders() { ContentType = "application/json" };
                    epAccessPersona.BasicHttpBinding.CustomHeadersList.Add(string.Format("Authorization: Intuit_IAM_Authentication intuit_appid={0}, intuit_app_secret={1}", appId, authKey));
                    epAccessPersona.BasicHttpBinding.CustomHeadersList.Add("intuit_originatingip: " + intuitOriginatingIp);
                    epAccessPersona.BasicHttpBinding.CustomHeadersList.Add("intuit_tid: " + intuitTid);
                    // Exchanges the offline ticket from getAccessTicket for one tied to the
                    // configured realm id; the response property read is again offlineTicket.
                    string postdata = "{\"offlineTicket\":\"" + token + "\",\"targetRealmId\":\"" + realmId + "\"}";
                    Intuit.Dalvevik.Map.Net.WebResult result = Intuit.Dalvevik.Map.Factory.Ioc.TryResolve<Intuit.Dalvevik.Map.Net.IWebResponse>().GetPostResponseWithStatus(epAccessPersona, postdata, Encoding.UTF8);
                    int resultStatus = (int)result.Status;
                    // The success rule is the same as in getAccessTicket: a non-empty body and
                    // exactly HTTP 200.
                    if (string.IsNullOrEmpty(result.Response) || result.Status != HttpStatusCode.OK)
                    {
                        LoggerUtil.CloudLoggingError(loggerTag, UploadMode + string.Format(" Error from access persona service with status code as {0} with response as {1} and intuit_tid={2}", resultStatus.ToString(), result.Response, intuitTid));
                        return string.Empty;
                    }
                    else
                    {
                        LoggerUtil.CloudLoggingInfo(loggerTag, UploadMode + string.Format(" Success from access persona service with status code as {0} with intuit_tid={1}", resultStatus.ToString(), intuitTid));
                    }
                    return (JObject.Parse(result.Response).GetValue("offlineTicket")).ToString();
                }
                else
                {
                    LoggerUtil.CloudLoggingError(loggerTag, UploadMode + " Error in getAccessPersona function in EndpointBuilder.EndpointFromConfig");
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(loggerTag, UploadMode + string.Format(" Error in getAccessPersona function with exception: {0}", ex.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// Call to upload file to Fdp
        /// </summary>
        /// <param name="accessPersonaToken">input the access persona token obtained from persona service</param>
        /// <param name="data">encoded diagnostic files</param>
        /// <returns>string response with uploaded case id</returns>
        string uploadToFDP(string accessPersonaToken, string data, string qbRecord)
        {
            try
            {
                // An empty qbRecord means a standalone upload, so a new relationship id is
                // generated. Otherwise the record id from the XML upload links this document to
                // that record.
                bool isQBRecordEmpty = string.IsNullOrEmpty(qbRecord) ? true : false;
                Endpoint epFDPUpload = EndpointBuilder.EndpointFromConfig(
                    ConfigConst.ProductUrlConfiguration,
                    "Endpoint.FDPUpload");
                if (epFDPUpload != null)
                {
                    string intuitTid = System.Guid.NewGuid().ToString();
                    epFDPUpload.Address = string.Format(epFDPUpload.Address);
                    // Multipart content type whose boundary matches the delimiter lines in the
                    // body built below.
                    epFDPUpload.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders() { ContentType = "multipart/form-data; boundary=\"" + boundary + "\"" };
                    // Uses the persona ticket as the token, together with the app id, app secret
                    // and realm id loaded by sendToDocumentService.
                    epFDPUpload.BasicHttpBinding.CustomHeadersList.Add(
                        string.Format(
                        "Authorization: Intuit_IAM_Authentication intuit_token_type=IAM-Offline-Ticket, intuit_token={0}, intuit_appid={1}, intuit_app_secret={2}, intuit_realmid={3}",
                        accessPersonaToken,
                        appId,
                        authKey,
                        realmId));
                    epFDPUpload.BasicHttpBinding.CustomHeadersList.Add("intuit_originatingip: " + intuitOriginatingIp);
                    epFDPUpload.BasicHttpBinding.CustomHeadersList.Add("intuit_tid: " + intuitTid);
                    epFDPUpload.BasicHttpBinding.CustomHeadersList.Add("intuit_assetalias: " + appId);
                    // When no record id is supplied, the milliseconds count as text is passed to
                    // the id generator with a length of 8.
                    long milliseconds = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                    string qbID = isQBRecordEmpty ? RandomGenerator.Nanoid.Generate(milliseconds.ToString(), 8) : qbRecord;
                    // The body has two parts: a JSON metadata part with document type, tax year
                    // and the relationship id, then the base64 data, followed by the closing
                    // delimiter with trailing dashes.
                    string postdata = "--" + boundary + "\r\nContent-Type: application/json\r\n\r\n{ \"commonAttributes\": {\"documentType\": \"sanitizedTaxFile\",  \"taxYear\":\"2023\", \"is7216\": true,\"applicationAttributes\":  {\"relationshipId\": \"" + qbID + "\", \"relationshipType\": \"sfcase\"  } } }\r\n--" + boundary + "\r\nContent-Type: application/turbotax\r\n\r\n" + data + "\r\n\r\n--" + boundary + "--\r\n";
                    Intuit.Dalvevik.Map.Net.WebResult result = Intuit.Dalvevik.Map.Factory.Ioc.TryResolve<Intuit.Dalvevik.Map.Net.IWebResponse>().GetPostResponseWithStatus(epFDPUpload, postdata, Encoding.UTF8);
                    int resultStatus = (int)result.Status;
                    // Unlike the access calls, any 2xx status counts as success here, and the
                    // response body is not read.
                    if ((int)result.Status < 200 || (int)result.Status >= 300)
                    {
                        // Only the log wording depends on whether the id was generated or
                        // supplied; either way a failure returns an empty string.
                        if (isQBRecordEmpty)
                        {
                            LoggerUtil.CloudLoggingError(loggerTag, UploadMode + string.Format(" Error from document service with status code as {0} with response as {1} and intuit_tid={2} QBRecord {3}", resultStatus.ToString(), result.Response, intuitTid, qbID));
                        }
                        else
                        {
                            LoggerUtil.CloudLoggingError(loggerTag, UploadMode + string.Format(" Error from document service with status code as {0} with response as {1} and intuit_tid={2}", resultStatus.ToString(), result.Response, intuitTid));
                        }
                        return string.Empty;
                    }
                    else
                    {
                        if (isQBRecordEmpty)
                        {
                            LoggerUtil.CloudLoggingInfo(loggerTag, UploadMode + string.Format(" Success from document service with status code as {0} with CaseID {1} and intuit_tid={2}", resultStatus.ToString(), qbID, intuitTid));
                        }
                        else
                        {
                            LoggerUtil.CloudLoggingInfo(loggerTag, UploadMode + string.Format(" Success from document service with status code as {0} with QBRecord {1} and intuit_tid={2}", resultStatus.ToString(), qbID, intuitTid));
                        }
                    }
                    // Returns the relationship id that was sent, not a value from the response;
                    // sendToDocumentService then parses it as an int.
                    return qbID;
                }
                else
                {
                    if (isQBRecordEmpty)
                    {
                        LoggerUtil.CloudLoggingError(loggerTag, UploadMode + " Error in uploadToFDP function in EndpointBuilder.EndpointFromConfig");
                    }
                    else
                    {
                        LoggerUtil.CloudLoggingError(loggerTag, UploadMode + string.Format("Error in uploadToFDP function in EndpointBuilder.EndpointFromConfig with QBRecord {0}", qbRecord));
                    }
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(loggerTag, UploadMode + string.Format(" Error in uploadToFDP function with exception: {0}", ex.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// Uploads the tax file to the document service
        /// </summary>
        /// <param name="data">base64 encoded tax file</param>
        /// <returns>quickbase ID of the inserted record</returns>
        int sendToDocumentService(string data, string qbID)
        {
            try
            {
                // This one provider decrypts every credential below, whether it comes from
                // notifications or from configuration.
                AESEncryptionProvider encryptionProvider = new AESEncryptionProvider(Encoding.UTF8.GetBytes("KEY-PLACEHOLDER!"),Encoding.UTF8.GetBytes("IV-PLACEHOLDER!!"));
                // Each notification may carry any of the three encrypted values, and a later
                // notification overwrites values set by an earlier one. A payload that cannot be
                // deserialized, decoded or decrypted throws into the catch below, and the method
                // returns -1.
                foreach (Intuit.Dalvevik.Wte.Service.Notification.Message item in Pmcs.GetFeatureNotifications("OLT"))
                {
                    Dictionary<string, string> miscPayload = JsonConvert.DeserializeObject<Dictionary<string, string>>(item.miscPayload);
                    if (miscPayload.ContainsKey(encryptedTurboTaxServiceAppSecret))
                    {
                        authKey = Encoding.UTF8.GetString(encryptionProvider.Decrypt(Convert.FromBase64String(miscPayload[encryptedTurboTaxServiceAppSecret])));
                    }
                    if (miscPayload.ContainsKey(encryptedSystemUsername))
                    {
                        username = Encoding.UTF8.GetString(encryptionProvider.Decrypt(Convert.FromBase64String(miscPayload[encryptedSystemUsername])));
                    }
                    if (miscPayload.ContainsKey(encryptedSystemUserPassword))
                    {
                        password = Encoding.UTF8.GetString(encryptionProvider.Decrypt(Convert.FromBase64String(miscPayload[encryptedSystemUserPassword])));
                    }
                }
                // Each credential still empty after the notifications falls back to its
                // configuration value, decoded and decrypted the same way, and a log entry notes
                // the fallback. The fields persist on the instance, so a value found in an earlier
                // call skips the fallback.
                if (authKey == string.Empty)
                {
                    LoggerUtil.CloudLoggingError(loggerTag, UploadMode + string.Format("Could not fetch authKey from PMCS"));
                    authKey = Encoding.UTF8.GetString(encryptionProvider.Decrypt(Convert.FromBase64String(ConfigManager.GetString(ConfigConst.WntaConfiguration, "AccessTicket.AuthKey",string.Empty))));
                }
                if (username == string.Empty)
                {
                    LoggerUtil.CloudLoggingError(loggerTag, UploadMode + string.Format("Could not fetch username from PMCS"));
                    username = Encoding.UTF8.GetString(encryptionProvider.Decrypt(Convert.FromBase64String(ConfigManager.GetString(ConfigConst.WntaConfiguration, "AccessTicket.Username",string.Empty))));
                }
                if (password == string.Empty)
                {
                    LoggerUtil.CloudLoggingError(loggerTag, UploadMode + string.Format("Could not fetch password from PMCS"));
                    password = Encoding.UTF8.GetString(encryptionProvider.Decrypt(Convert.FromBase64String(ConfigManager.GetString(ConfigConst.WntaConfiguration, "AccessTicket.Password",string.Empty))));
                }
                // The non-secret settings are read from configuration again on every call, before
                // the access calls that use them.
                appId = ConfigManager.GetString(ConfigConst.WntaConfiguration, "AccessTicket.AppId",string.Empty);
                audiences = ConfigManager.GetString(ConfigConst.WntaConfiguration, "AccessTicket.Audiences",string.Empty);
                maxlife = ConfigManager.GetString(ConfigConst.WntaConfiguration, "AccessTicket.MaxLifeSeconds",string.Empty);
                realmId = ConfigManager.GetString(ConfigConst.WntaConfiguration, "DocService.RealmId",string.Empty);
                // The three calls must run in this order because each uses the result of the one
                // before. An empty string from any of them ends the chain with -1.
                string accessToken = getAccessTicket();
                if (accessToken == string.Empty)
                {
                    return -1;
                }
                string accessPersonaToken = getAccessPersona(accessToken);
                if (accessPersonaToken == string.Empty)
                {
                    return -1;
                }
                string caseIdStr = uploadToFDP(accessPersonaToken, data, qbID);
                if (caseIdStr == string.Empty)
                {
                    return -1;
                }
                int caseId;
                // The id must parse as an int. A supplied record id such as "4711" returns 4711,
                // while an id that does not parse produces -1.
                if (int.TryParse(caseIdStr, out caseId))
                {
                    return caseId;
                }
                else
                {
                    LoggerUtil.CloudLoggingError(loggerTag, UploadMode + " isNum Parse Issue");
                    return -1;
                }
            }
            catch (Exception ex)
            {
                // Every exception, including decryption and configuration errors, ends as -1.
                Logger.Instance().Error("Error: Cannot upload files to FDP: " + ex.Message);
                LoggerUtil.CloudLoggingError(loggerTag, UploadMode + " " + ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// Adds the record to Quick Base
        /// </summary>
        /// <param name="taxFileContents">contents of the sanitized file</param>
        /// <param name="logFileContents">contents of the zipped log files</param>
        /// <returns>newly created record ID</returns>
        public int AddUsingFileContents(byte[] taxFileContents, byte[] logFileContents)
        {
            try
            {
                //Calls the Document service method, if PMCS flag diagnosticFileUpload is set to true
                if (isDocServiceUpload)
                {
                    // In document-service mode only the sanitized return is sent, base64-encoded
                    // and with no record id; logFileContents is not used on this path.
                    return sendToDocumentService(Convert.ToBase64String(taxFileContents), string.Empty);
                }
                else
                {
                    // Get GUID - converted in hexadecimal
                    Guid guid = Guid.NewGuid();
                    // A GUID without its dashes gives 32 hex digits, so each uploaded attachment
                    // gets a different name.
                    string strHash = guid.ToString().Replace("-", "");


                    // prepare the file name: myTaxFileName + extension + TaxYear
                    myTaxFileName = "TTWin-Sanitized-" + strHash;
                    // The file name is the generated name, the .tax extension and the year text
                    // joined in that order, with no separators added.
                    string taxFilename = string.Format("{0}{1}{2}", this.myTaxFileName, myTaxFileExtension, "2023");
                    string logFilename = string.Format("{0}{1}", myLogFileName, myLogFileExtension);

                    // get tax file content
                    StringBuilder sb = new StringBuilder();
                    const string xmlFormat = @"<field fid=""{0}"" filename=""{1}"">{2}</field>";

                    // Each attachment is one field element holding base64 content, with the fid
                    // choosing the target field: 7 for the return, 8 for the logs.
                    string taxFileContent = string.Format(xmlFormat, myFIDTaxFile, taxFilename, Convert.ToBase64String(taxFileContents));

                    // get log file content
                    string logFileContent = logFileContents == null ? string.Empty : string.Format(xmlFormat, myFIDLogFile, logFilename, Convert.ToBase64String(logFileContents));

                    // put content together
                    sb.Append(string.Format("<qdbapi>{0}{1}</qdbapi>", taxFileContent, logFileContent));
                    // The body is a qdbapi root element holding the tax field, plus the log field
                    // when log bytes exist.
                    string content = sb.ToString();

                    // convert to byte according to the encoding from charset parameter
                    byte[] contentBuffer = Encoding.UTF8.GetBytes(content);

                    // get upload end point
                    Endpoint uploadEndpoint = EndpointBuilder.EndpointFromConfig(
                            ConfigConst.ProductUrlConfiguration,
                            "Endpoint.UploadToQB");
                    if (uploadEndpoint != null)
                    {
                        uploadEndpoint.Address = string.Format(uploadEndpoint.Address);
                    }

                    HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(
                        string.Format(uploadEndpoint.Address));
                    request.Method = "POST";
                    // HTTP/1.0 with keep-alive turned off makes this a single-use connection. The
                    // timeout is 300000 ms, which is five minutes.
                    request.ProtocolVersion = HttpVersion.Version10;
                    request.ContentType = "application/xml";
                    request.ContentLength = contentBuffer.Length;
                    request.KeepAlive = false;
                    request.Timeout = 300000;

                    // add action
                    request.Headers.Add("QUICKBASE-ACTION: API_AddRecord");

                    // send request
                    HttpWebResponse response = null;

                    // The encoded bytes are written in one call, matching the ContentLength set
                    // above.
                    request.GetRequestStream().Write(contentBuffer, 0, contentBuffer.Length);
                    response = (HttpWebResponse)request.GetResponse();

                    // Get the data stream
                    Stream responseStream = response.GetResponseStream();
                    int resultStatus = (int)response.StatusCode;

                    // parse o/p xml
                    XPathDocument resultDocument = new XPathDocument(responseStream);
                    // The new record id is the text of the rid element under the qdbapi root of
                    // the XML response. A missing element or non-numeric text throws, and the
                    // method returns -1.
                    int recordId = int.Parse(resultDocument.CreateNavigator().SelectSingleNode("/ qdbapi / rid").Value);
                    // Any 2xx status counts as success; any other status returns -1.
                    if ((int)response.StatusCode < 200 || (int)response.StatusCode >= 300)
                    {
                        LoggerUtil.CloudLoggingError(loggerTag, UploadMode + string.Format(" Error from upload service with status code as {0}", resultStatus.ToString()));
                        return -1;
                    }
                    else
                    {
                        LoggerUtil.CloudLoggingInfo(loggerTag, UploadMode + string.Format(" Success from upload service with status code as {0} with CaseID {1}", resultStatus.ToString(), recordId.ToString()));
                    }
                    // When the QBandDocServiceUpload feature is on, the same return is also sent
                    // to the document service, linked by this record id. That call's result is
                    // ignored, and the record id is returned either way.
                    if (Pmcs.FeatureState("QBandDocServiceUpload", false))
                    {
                        LoggerUtil.CloudLoggingInfo(loggerTag, UploadMode + string.Format("Uploading to DocService with Quickbase recordId {0}", recordId.ToString()));
                        sendToDocumentService(System.Convert.ToBase64String(taxFileContents), recordId.ToString());
                    }
                    return recordId;
                }
            }
            catch (Exception outer)
            {
                // Any exception, including network errors and XML parsing failures, becomes -1.
                LoggerUtil.CloudLoggingInfo(loggerTag, "Error: Cannot upload files to QuickBase: "+outer.Message);
                return -1;
            }
        }

        /// <summary>
        /// Uploads the diagnostic file to the agent
        /// </summary>
        /// <param name="sanitizedFileBytes">File to be sent to the agent</param>
        /// <returns>Message returned by Quickbase relating to success/failure of API connection attempt</returns>
        public string uploadDiagnotsticFiles(byte[] sanitizedFileBytes)
        {
            // The size in megabytes is used only for logging; for example, 2097152 bytes gives 2.
            float fileSize = Convert.ToSingle(sanitizedFileBytes.Length) / megaByte;
            string noteMessage = "An error occurred. ";
            // Logs are collected first. The result is null when no zip was produced, and
            // AddUsingFileContents then leaves out the log field.
            byte[] logFileBytes = CollectAndZipLogFiles();
            int recordId = AddUsingFileContents(sanitizedFileBytes, logFileBytes);
            // -1 is the only failure signal. It is turned into an exception so that
            // sendDiagnosticFiles reports it through its general handler.
            if (recordId != -1)
            {
                noteMessage = recordId.ToString();
                LoggerUtil.CloudLoggingInfo(loggerTag, UploadMode + " Upload size " + fileSize);
            }
            else
            {
                Logger.Instance().Error("Exception thrown while uploading files to QuickBase.");
                noteMessage = "An error occurred while sending your files to the agent.";
                throw new Exception();
            }
            // On success the caller receives the record or case id as text.
            return noteMessage;
        }

        /// <summary>
        /// Function used to compress and get the bytes of the log files in the application data folder
        /// </summary>
        /// <returns>bytes of compressed file</returns>
		public byte[] CollectAndZipLogFiles()
        {
            // collect log files path
            string programData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + TaxYearConst.CyAppDataDir;

            // perwin.ini
            string perwinIni = programData + Path.DirectorySeparatorChar + "perwin.ini";
            // The settings file is added at the root of the package, and only if it exists.
            if (File.Exists(perwinIni))
            {
                AddFileToZip(myTempZipFile, perwinIni);
            }

            // errorlog
            string errorLog = programData + Path.DirectorySeparatorChar + "ErrorLog";
            // Every file directly inside ErrorLog is added under an ErrorLog folder in the
            // package; subfolders are not searched.
            if (Directory.Exists(errorLog))
            {
                try
                {
                    // get an array of file names as strings
                    string[] items = Directory.GetFiles(errorLog);
                    foreach (string item in items)
                    {
                        AddFileToZip(myTempZipFile, item, "ErrorLog\\");
                    }
                }
                catch (IOException exception)
                {
                    Logger.Instance().Error("Error: Cannot zip folder containing Log Files: " + exception.Message);
                }
                catch (UnauthorizedAccessException exception)
                {
                    Logger.Instance().Error("Error: Cannot zip folder containing Log Files: " + exception.Message);
                }
            }

            // read the zip file
            byte[] zipFileContent = null;
            // myTempZipFile is a relative name, so it resolves against the process's current
            // directory. It exists only if an AddFileToZip call created it.
            if (File.Exists(myTempZipFile))
            {
                try
                {
                    // A read failure leaves the result null, so the upload goes ahead without
                    // logs.
                    zipFileContent = File.ReadAllBytes(myTempZipFile);
                }
                catch (IOException exception)
                {
                    Logger.Instance().Error("Error: Cannot read zipped folder containing Log Files: " + exception.Message);
                }
                catch (UnauthorizedAccessException exception)
                {
                    Logger.Instance().Error("Error: Cannot read zipped folder containing Log Files: " + exception.Message);
                }

                // delete the temp zip file
                try
                {
                    // Deleting the temporary package means the next collection starts a new
                    // package instead of adding parts to this one.
                    File.Delete(myTempZipFile);
                }
                catch (IOException exception)
                {
                    Logger.Instance().Error("Error: Cannot delete zipped folder containing Log Files: " + exception.Message);
                }
                catch (UnauthorizedAccessException exception)
                {
                    Logger.Instance().Error("Error: Cannot delete zipped folder containing Log Files: " + exception.Message);
                }
            }
            // Null when no package was created or it could not be read.
            return zipFileContent;
        }

        /// <summary>
        /// Function used to Zip the specified file
        /// </summary>
        /// <param name="zipFilename">name of the file to zip in</param>
        /// <param name="fileToAdd">name of the file to zip</param>
        /// <param name="internalFolder">the folder path where the file needs to be compressed to</param>
        public void AddFileToZip(string zipFilename, string fileToAdd, string internalFolder = "")
        {
            try
            {
                // OpenOrCreate lets repeated calls add parts to the same package file. Disposing
                // the package at the end of the block writes the parts out.
                using (Package zip = System.IO.Packaging.Package.Open(zipFilename, FileMode.OpenOrCreate))
                {
                    // The part name is the internal folder followed by the file's name without its
                    // directory, so the source path only matters through that name.
                    Uri uri = PackUriHelper.CreatePartUri(new Uri(@".\" + internalFolder + Path.GetFileName(fileToAdd), UriKind.Relative));
                    // An existing part with the same name is removed first, so adding a file twice
                    // keeps only its latest content instead of making CreatePart fail.
                    if (zip.PartExists(uri))
                    {
                        zip.DeletePart(uri);
                    }
                    PackagePart part = zip.CreatePart(uri, "", CompressionOption.Normal);

                    // FileShare.ReadWrite lets the file be read while other handles have it open
                    // for reading or writing, as a live log file may be.
                    using (FileStream fileStream = new FileStream(fileToAdd, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (Stream dest = part.GetStream())
                        {
                            CopyStream(fileStream, dest);
                        }
                    }
                }
            }
            catch (IOException exception)
            {
                // A failure for one file is only logged, so the caller goes on with the remaining
                // files.
                Logger.Instance().Debug("IOException: " + exception.Message);
            }
            catch (UnauthorizedAccessException exception)
            {
                Logger.Instance().Debug("UnauthorizedAccessException: " + exception.Message);
            }
        }

        /// <summary>
        /// Function to copy the filestream contents to the destination to be zipped later on
        /// </summary>
        /// <param name="inputStream">Specified filestream</param>
        /// <param name="outputStream">Destination to copy the file to</param>
        public void CopyStream(FileStream inputStream, Stream outputStream)
        {
            // The buffer is the smaller of the file length and 4096 bytes; for example, a
            // 10000-byte file is copied in reads of 4096, 4096 and 1808 bytes.
            long bufferSize = inputStream.Length < myBufferSize ? inputStream.Length : myBufferSize;
            byte[] buffer = new byte[bufferSize];
            int bytesRead = 0;
            long bytesWritten = 0;
            // A zero-length file gets a zero-length buffer, so the first Read returns 0 and
            // nothing is written.
            while ((bytesRead = inputStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                outputStream.Write(buffer, 0, bytesRead);
                bytesWritten += bufferSize;
            }
        }
    }
}
