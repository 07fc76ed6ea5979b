/*
 * Event data carrying the window that should own a delivery dialog, fixed at construction. It also
 * carries an optional UpdateDialog, which starts as null and which handlers may set.
 */
using System;
using Intuit.Jalrato.Esd.WinClient.Api.Updates;

using System.Windows.Forms;
namespace Intuit.Dalvevik.Wte.Service.Delivery
{
    public class DeliveryEventArgs : EventArgs
    {
        private IWin32Window myParent;
        private UpdateDialog myUpdateDialog=null;
        
        public DeliveryEventArgs(IWin32Window parentdialog)
        {
            myParent = parentdialog;

        }

        public IWin32Window Parent { get { return myParent; } }

        public UpdateDialog updateDialog
        {
            get { return myUpdateDialog; }
            set { myUpdateDialog = value; }
        }
    }
}
