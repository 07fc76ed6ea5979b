/*
 * Backs an order history browser view. The constructor points URI at the entitlement service's
 * order history URL. Each read of URI passes the presenter's history post data and a content-type
 * header to the SetUploadBytesAndExtraHeaders callback before returning the address. So the
 * callback must be set before the view reads URI, or no body or headers are supplied.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Analytics;

namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel
{
    class OrderHistoryViewModel : ViewModelBase
    {   
        /// <summary>
        /// Created with the object, so the null fallbacks in the properties below apply only if the
        /// field is set to null.
        /// </summary>
        private EntitlementPresenter myEntitlementPresenter = new EntitlementPresenter();

        /// <summary>
        /// Sets the uploadBytes and extraHeaders.
        /// </summary>
        public Action<byte[], Dictionary<string, string>> SetUploadBytesAndExtraHeaders;

        /// <summary>
        /// View model constructor.
        /// </summary>
        public OrderHistoryViewModel() 
        {            
            // Goes through the setter, so PropertyChanged is raised during construction.
            URI = new Uri(EntitlementService.Instance.EntitlementOrderHistoryURL());
        }

        /// <summary>
        /// Gets Content Type Header.
        /// </summary>
        private string ContentTypeHeader
        {
            get
            {
                if (myEntitlementPresenter == null)
                {
                    return string.Empty;
                }
                return myEntitlementPresenter.ContentTypeHeader;
            }
        }

        /// <summary>
        /// Gets History PostData.
        /// </summary>
        private Byte[] HistoryPostData
        {
            get 
            {
                if (myEntitlementPresenter == null)
                { 
                    return null;
                }
                return myEntitlementPresenter.HistoryPostData(); 
            }
        }

        /// <summary>
        /// NavigateErrorURL
        /// </summary>
        public string NavigateErrorURL
        {
            get
            {
                if (myEntitlementPresenter == null)
                {
                    return string.Empty;
                }
                return myEntitlementPresenter.NavigateErrorURL;
            }
        }

        private Uri myUri;

        /// <summary>
        /// Gets and sets URI.
        /// </summary>
        public Uri URI
        {
            get
            {
                if (SetUploadBytesAndExtraHeaders != null)
                {
                    Dictionary<string, string> extraHeaders = new Dictionary<string, string>();
                    // Splits on ':'; for "Content-Type:application/json" the key is "Content-Type"
                    // and the value "application/json". Text after a second colon is dropped, and
                    // a header with no colon adds nothing.
                    string[] splittedStr = ContentTypeHeader.Split(':');
                    if (splittedStr != null && splittedStr.Length > 1)
                    {
                        extraHeaders.Add(splittedStr[0], splittedStr[1]);
                    }
                    // Runs on every read, so the history post data is rebuilt each time URI is
                    // read.
                    SetUploadBytesAndExtraHeaders.Invoke(HistoryPostData, extraHeaders);
                }
                return myUri;
            }
            set
            {
                myUri = value;
                OnPropertyChanged("URI");
            }
        }
    }
}
