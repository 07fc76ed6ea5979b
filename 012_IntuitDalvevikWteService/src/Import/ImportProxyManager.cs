/*
 * Gets the OFX response for an import request. It asks IImportService to build the OFX request and
 * records that request's transaction id on the shared ImportContext. When the debug switch for
 * reading a response from a file is on, the user may pick a local .ofx file instead, and its
 * TRNUID is rewritten to the current transaction id. Otherwise the request goes to the import
 * service, with progress shown and the request and response posted to the debug trace.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Map.Security;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Kernel.Config;
using System.Windows.Threading;
using System.Security;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.UseCaseUC;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    public class ImportProxyManager
    {
        /// <summary>
        /// Get response for the request from server
        /// </summary>
        public static string GetResponse(string testUrl, SecureString SSN, string msg, string recaptchaResponse = "")
        {
            IImportService importProcessService = Ioc.Resolve<IImportService>();

            string returnResponse = string.Empty;

            // do OFX Required tasks
            OfxRequest ofxRequest = importProcessService.GenerateOfxRequest();
            // The request is adjusted for MFA challenges before its transaction id is logged and
            // stored.
            ImportWebRequestHelper.UpdateRequestToHandleMFAChallenge(ofxRequest);
            Logger.Instance().Info(string.Format("Import.TPSTransactionId: {0}", ofxRequest.TransactionId));

            // The id is stored on the context so that the file-based path below can stamp it into
            // the chosen response.
            importProcessService.ImportContext.TransactionId = ofxRequest.TransactionId;

            // for the normal flow
            string url = string.Empty;
            string header = string.Empty;

            // for normal flow
            bool isPayload = false;

            // A test URL is used as is and leaves the header empty. Otherwise the URL stays empty
            // and the header carries the source id, for example "fiId=A", or "fiId=A&ein=B" when
            // an EIN was captured in the interview.
            if (!string.IsNullOrEmpty(testUrl))
            {
                url = testUrl;
            }
            else
            {
                // common FIID is use for all WS call TPS/IDS 
                header = string.Format("fiId={0}", importProcessService.ImportContext.SelectedSourceID);
                if (!string.IsNullOrEmpty(importProcessService.EINFromInterview))
                {
                    header += string.Format("&ein={0}", importProcessService.EINFromInterview);
                }
            }

            // This path is taken only when a debug configuration exists and its switch is on.
            // Cancelling the dialog, or a file that cannot be read or is empty, leaves isPayload
            // false, so the normal network request still runs.
            if (importProcessService.DebugConfiguration != null && importProcessService.DebugConfiguration.IsSpecifyOfxFileAsResponse)
            {
                // ok, we enter test mode, ask for a file.

                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "OFX Files|*.ofx";
                openFileDialog.Title = "Select an OFX File";

                CommonDialogPromptProxy commonDialogPromptProxy = new CommonDialogPromptProxy(openFileDialog);
                object retVal = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", commonDialogPromptProxy, new EventArgs());
                // The dialog is shown through the DialogPrompt command rather than directly, and
                // its returned object is cast to DialogResult.
                if (retVal != null && DialogResult.OK == (DialogResult)retVal)
                {
                    // Read the file contents.
                    try
                    {
                        using (TextReader reader = new StreamReader(openFileDialog.FileName))
                        {
                            returnResponse = reader.ReadToEnd();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance().Warn("Unable to read response", ex);
                    }

                    if (!string.IsNullOrEmpty(returnResponse))
                    {
                        // check and correct trnuid
                        string trnuidExpr = @"<TRNUID>.+?<";
                        // The lazy pattern takes "<TRNUID>" up to the next "<". For example,
                        // "<TRNUID>abc</TRNUID>" becomes "<TRNUID>" plus the current id and
                        // "</TRNUID>". The dot does not cross line breaks, so the value and the
                        // following "<" must be on one line to match. Every match in the file is
                        // replaced.
                        if (System.Text.RegularExpressions.Regex.IsMatch(returnResponse, trnuidExpr))
                        {
                            string trnuid = "<TRNUID>" + importProcessService.ImportContext.TransactionId + "<";
                            returnResponse = System.Text.RegularExpressions.Regex.Replace(returnResponse, trnuidExpr, trnuid);
                        }

                        isPayload = true;
                    }
                }
            }

            // Progress text is chosen in this order: the caller's msg if it is not blank, then
            // "Connecting to" followed by the data-acquisition screen's name when that data
            // exists, then the default.
            if (!isPayload)
            {
                string progressMsg = "Establishing secure connection...";
                if (!string.IsNullOrWhiteSpace(msg)){
                    progressMsg = msg;
                }
                else if (Ioc.Resolve<IImportService>().GetDataAquisistionScreenData() != null){
                    progressMsg = "Connecting to " + Ioc.Resolve<IImportService>().GetDataAquisistionScreenData().FileInfoName;
                }

                ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, null, new ProgressEventArgs(ImportProcessUseCase.ImportProcessId, progressMsg));

                // Dump the request
                IEasyStepDebugTrace easyStepDebugTrace = Ioc.Resolve<IEasyStepDebugTrace>();
                // The request and the response are both posted under the same source label and
                // differ only in the boolean argument, false for the request and true for the
                // response.
                easyStepDebugTrace.PostWebTransaction("Import:" + importProcessService.ImportContext.SelectedSourceID, false, WebDataSource.Create, ofxRequest.Request, WebDataType.OFX);

                returnResponse = importProcessService.GetResponse(ImportRequestType.Ofx, ofxRequest.Request, header, SSN, url, recaptchaResponse);

                // Dump the response
                easyStepDebugTrace.PostWebTransaction("Import:" + importProcessService.ImportContext.SelectedSourceID, true, WebDataSource.Create, returnResponse, WebDataType.OFX);
            }

            return returnResponse;
        }
    }
}
