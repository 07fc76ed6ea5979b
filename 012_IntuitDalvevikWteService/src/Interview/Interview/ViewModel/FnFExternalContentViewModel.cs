/*
 * Supplies the binding source for an external-content screen. Reading URI first hands a POST body
 * and an optional content-type header to whoever subscribed to SetUploadBytesAndExtraHeaders. It
 * then returns the configured content base URL with the file name appended. The subscriber has to
 * attach before the binding reads URI, or no body or header is sent. Width is fixed at 772, while
 * height starts at CONTAINER_DEFAULT_HEIGHT and can be reset with change notification.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Entitlement;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    /// <summary>
    /// Contains view model data for the fnf external content.
    /// </summary>
    public class FnFExternalContentViewModel : CommandViewModelBase
    {
        internal const double CONTAINER_DEFAULT_HEIGHT = 250.0;

        private string myFileName;




        #region Public Properties

        /// <summary>
        /// Gets the URL for external content.
        /// This triggers FnFExternalContentUC::OnSetUploadBytesAndExtraHeaders to pass the container details to the web control.
        /// </summary>
        public Uri URI
        {
            // Every read rebuilds the body and headers and hands them over again.
            get
            {
                // Passing the session data
                if (SetUploadBytesAndExtraHeaders != null)
                {
                    // This will be passed as a POST to get the content from the external URL
                    Dictionary<string,string> extrHeader = new Dictionary<string, string>();
                    if (myEntitlementPresenter.ContentTypeHeader != null)
                    {
                        // ContentTypeHeader is expected as Name:Value, which gives the pair (Name,
                        // Value); text after a second colon is dropped and spaces are not trimmed.
                        string[] headerNameValue = myEntitlementPresenter.ContentTypeHeader.Split(':');
                        // With no colon there is only one part, and no header is added.
                        if (headerNameValue != null && headerNameValue.Length > 1)
                        {
                            extrHeader.Add(headerNameValue[0], headerNameValue[1]);
                        }
                    }

                    // Can modify to pass extra header if needed
                    SetUploadBytesAndExtraHeaders(Encoding.UTF8.GetBytes(GetPost()), extrHeader);
                }

                return GetUrl(myFileName);
            }
        }

        /// <summary>
        /// Gets the width of the containee.
        /// </summary>
        public double ContaineeWidth
        {
            get
            {
                return myContainerActualWidth;
            }
        }

        /// <summary>
        /// Gets the height of the containee.
        /// </summary>
        public double ContaineeHeight
        {
            get
            {
                return myContainerActualHeight;
            }

            set
            {
                myContainerActualHeight = value;
                // Notifies bindings so the control resizes when the height changes.
                OnPropertyChanged("ContaineeHeight");
            }
        }


        #endregion

        #region Private Members

        private EntitlementPresenter myEntitlementPresenter = new EntitlementPresenter();
        private double myContainerActualWidth = 772.0;
        private double myContainerActualHeight = CONTAINER_DEFAULT_HEIGHT;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public FnFExternalContentViewModel(string fileName)
        {
            myFileName = fileName;
        }

        /// <summary>
        /// This is a public delegate field that the view subscribes to; when it is null, URI skips
        /// building the POST and only returns the URL.
        /// </summary>
        public Action<byte[], Dictionary<string, string>> SetUploadBytesAndExtraHeaders;

        private string GetPost()
        {
            StringBuilder builder = new StringBuilder();

            IEntitlementService ent = Ioc.TryResolve<IEntitlementService>();
            if (ent != null)
            {
                CommerceContext context = ent.GetGenericContextForCurrentTaxReturn();
                builder.Append("&machineId=");
                builder.Append(context.Guid);
                builder.Append("&channel=");
                builder.Append(context.Channel);
                builder.Append("&sku=");
                builder.Append(context.SKU);
                builder.Append("&priorityCode=");
                builder.Append(context.PriorityCode);
                builder.Append("&platform=");
                builder.Append(context.Platform);
            }

            // Each field is prefixed with &, and the whole string is then escaped, so &sku=X
            // becomes %26sku%3DX; if no IEntitlementService resolves, the result is empty.
            return Uri.EscapeDataString(builder.ToString());
        }

        private Uri GetUrl(string fileName)
        {
            StringBuilder mySb = new StringBuilder();

            string url = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "OnLine.ABContentUrl", string.Empty);
            // The lookup is only described in the log when trace logging is on.
            if (Logger.Instance().IsTraceEnabled())
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("\r\n***********************\r\nIni setting lookup: module = ");
                sb.Append("<" + ConfigConst.ProductUrlConfiguration + ">,");
                sb.Append("\r\nentryKey = ");
                sb.Append("<OnLine.ABContentUrl>,");
                sb.Append("\r\ndefault value = ");
                sb.Append("<>,");
                sb.Append("\r\nvalue = ");
                sb.Append("<" + url + ">");
                sb.Append("\r\n***********************");
                Logger.Instance().Trace(sb.ToString());
            }

            mySb.Append(url);
            // The file name is appended with no separator; if the setting is absent, only the file
            // name remains, and new Uri throws UriFormatException unless that name is an absolute
            // URI.
            mySb.Append(fileName);
            return new Uri(mySb.ToString());
        }
    }
}
