/*
 * Holds the order history address for a bound view and raises a change notification whenever it is
 * replaced. It also hands out a shared EntitlementPresenter. The header, post data and
 * error-address properties forward to that presenter and fall back to empty values when it is
 * null.
 */
namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel
{
    using Entitlement;
    using Intuit.Dalvevik.Map.ViewModel;
    using System;

    public class ECommerceOrderHistoryViewModel : ViewModelBase
    {
        private Uri myUri;

        public EntitlementPresenter EntitlementPresenter
        {
            get
            {
                // This object can be access via different thread in same
                // application.
                lock (syncObj)
                {
                    if (myEntitlementPresenter == null)
                    {
                        myEntitlementPresenter = new EntitlementPresenter();
                    }
                }
                return myEntitlementPresenter;
            }
        }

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

        private byte[] HistoryPostData
        {
            get
            {
                if (myEntitlementPresenter == null)
                {
                    // Null, rather than an empty array, shows that there is no presenter to build
                    // post data.
                    return null;
                }
                return myEntitlementPresenter.HistoryPostData();
            }
        }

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
        public Uri URI
        {
            get
            {
                return myUri;
            }
            set
            {
                myUri = value;
                // The name passed must match the property for bound views to refresh.
                OnPropertyChanged("URI");
            }
        }

        private EntitlementPresenter myEntitlementPresenter = new EntitlementPresenter();

        private object syncObj = new object();

        public ECommerceOrderHistoryViewModel()
        {
            // Setting the property, not the field, raises the change notification; the Uri
            // constructor throws on a relative or malformed string.
            URI = new Uri(EntitlementService.Instance.ECommerceEntitlementOrderHistoryURL());
        }
    }
}
