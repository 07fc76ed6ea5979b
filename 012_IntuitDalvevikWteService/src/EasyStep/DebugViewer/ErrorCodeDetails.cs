/*
 * Holds one error-code record as plain text properties filled by the constructor, plus a selection
 * flag that raises PropertyChanged so a bound view can follow selection changes; only IsSelected
 * notifies.
 */
using System.ComponentModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.DebugViewer
{
    public class ErrorCodeDetails : INotifyPropertyChanged
    {
        private bool _isSelected;
        public string ErrorCode { get; set; }
        public string ProductVersion { get; set; }
        public string ProductName { get; set; }
        public string SubProductName { get; set; }
        public string URL { get; set; }
        public string Details { get; set; }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // Raises the event on every assignment, even when the value is unchanged.
                OnPropertyChanged("IsSelected");
            }
        }
        public ErrorCodeDetails(string errorCode, string productVersion, string productName, string subProductName, string url, string details)
        {
            ErrorCode = errorCode;
            ProductVersion = productVersion;
            ProductName = productName;
            SubProductName = subProductName;
            URL = url;
            Details = details;
        }
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a handler removed on another thread between
            // the null check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
