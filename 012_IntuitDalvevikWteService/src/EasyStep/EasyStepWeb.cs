/*
 * Sends EasyStep web requests through whatever IWebResponse the IoC container supplies, traces
 * each request and response to IEasyStepDebugTrace, and can save the response text to the file
 * named in the EFWebRequestContext. GetPostResponse and GetResponse loop while the response is
 * null and the context allows retries, asking the user through an alert command whether to try
 * again; GetFileResponse makes a single attempt. When no IWebResponse is registered, each method
 * returns an empty string without sending anything.
 */
using System;
using System.IO;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Service.Net;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.EasyStep {
    public static class EasyStepWeb {
        /// <summary>
        /// Message passed to WebError.WarnIfConnectionNotSecure when GetResponse catches an
        /// exception.
        /// </summary>
        private const string kEFTransmitErrorConnectionNotSecure =
            "We're unable to transmit your returns because your connection is not secure. A secure connection is necessary to keep your information safe.";

        public static string GetFileResponse(Map.Net.Endpoint endpoint, string fileName, EFWebRequestContext context) {
            //post
            IEasyStepDebugTrace debugTrans = Ioc.Resolve<IEasyStepDebugTrace>();
            debugTrans.PostWebTransaction(context.Title, false, WebDataSource.Web, endpoint.Address + "\n File: " + fileName);

            //get response
            Map.Net.IWebResponse webResponse = Ioc.TryResolve<Map.Net.IWebResponse>();
            // An unregistered IWebResponse yields "" rather than null, so callers cannot tell it
            // from an empty reply; the request trace above has already been posted.
            if (webResponse == null) {
                return "";
            }
            string response = webResponse.GetFileResponse(endpoint, fileName);
            SaveResponse(response, context.ResponseFileName);

            //output
            debugTrans.PostWebTransaction(context.Title, true, WebDataSource.Web, response);

            return response;
        }

        public static string GetPostResponse(Map.Net.Endpoint endpoint, string post, EFWebRequestContext context, bool showMessage = true) {
            string response;
            WebDataType webDataType = WebDataType.Text;

            IEasyStepDebugTrace debugTrans = Ioc.Resolve<IEasyStepDebugTrace>();
            do {
                // The content type test is a case-sensitive substring match: "text/xml;
                // charset=utf-8" selects Xml tracing, while "application/XML" does not and is
                // traced as text together with the address.
                if (endpoint.BasicHttpBinding.Headers != null && endpoint.BasicHttpBinding.Headers.ContentType != null &&
                    endpoint.BasicHttpBinding.Headers.ContentType.Contains("xml")) {
                    webDataType = WebDataType.Xml;
                    debugTrans.PostWebTransaction(context.Title, false, WebDataSource.Web, endpoint.Address + "\n");
                    debugTrans.PostWebTransaction(context.Title, false, WebDataSource.Web, post, WebDataType.Xml);
                }
                else {
                    debugTrans.PostWebTransaction(context.Title, false, WebDataSource.Web, endpoint.Address + "\n" + post);
                }

                //get response
                Map.Net.IWebResponse webResponse = Ioc.TryResolve<Map.Net.IWebResponse>();
                if (webResponse == null) {
                    return "";
                }
                // Exceptions from the post are not caught here, unlike in GetResponse, so they
                // leave the loop and reach the caller.
                response = webResponse.GetPostResponse(endpoint, post, System.Text.Encoding.UTF8);
                SaveResponse(response, context.ResponseFileName);

                //output
                debugTrans.PostWebTransaction(context.Title, true, WebDataSource.Web, response, webDataType);
            } while (response == null &&
                     (context.AllowRetries == EFWebRequestContext.Retry.Allow && TransmitErrorRetry(context.FailedRetryMessage)));

            return response;
        }

        public static string GetResponse(Map.Net.Endpoint endpoint, EFWebRequestContext context) {
            string response = null;
            IEasyStepDebugTrace debugTrans = Ioc.Resolve<IEasyStepDebugTrace>();
            do {
                //post
                debugTrans.PostWebTransaction(context.Title, false, WebDataSource.Web, endpoint.Address);

                //get response
                Map.Net.IWebResponse webResponse = Ioc.TryResolve<Map.Net.IWebResponse>();
                if (webResponse == null) {
                    return "";
                }
                try {
                    response = webResponse.GetResponse(endpoint);
                    SaveResponse(response, context.ResponseFileName);

                    //output
                    debugTrans.PostWebTransaction(context.Title, true, WebDataSource.Web, response);
                }
                catch (Exception e) {
                    WebError.WarnIfConnectionNotSecure(e, kEFTransmitErrorConnectionNotSecure);
                    break;
                }
            } while (response == null && (context.AllowRetries == EFWebRequestContext.Retry.Allow && TransmitErrorRetry(context.FailedRetryMessage)));

            return response;
        }

        private static void SaveResponse(string response, string responseFileName) {
            // Nothing is written for a null or empty response or when no file name is set;
            // otherwise File.CreateText overwrites any existing file.
            if (string.IsNullOrEmpty(response) || string.IsNullOrEmpty(responseFileName)) return;
            try {
                using (TextWriter w = File.CreateText(responseFileName)) {
                    w.Write(response);
                }
            }
            catch (Exception e) {
                Logger.Instance().Warn(string.Format("Unable to write to {0}", responseFileName), e);
            }
        }

        private static bool TransmitErrorRetry(string message) {
            bool retry = false;
            AlertEventArgs e = new AlertEventArgs(message,
                System.Windows.Forms.MessageBoxButtons.RetryCancel,
                System.Windows.Forms.MessageBoxIcon.Exclamation);

            AlertEventArgs alertRequest = CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, e) as AlertEventArgs;
            // Any result other than Retry, or a command reply that is not an AlertEventArgs,
            // counts as cancel.
            if (alertRequest != null && alertRequest.Result == System.Windows.Forms.DialogResult.Retry)
                retry = true;

            return retry;
        }
    }
}
