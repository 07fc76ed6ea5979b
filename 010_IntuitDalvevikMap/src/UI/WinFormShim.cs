/*
 * Lets a WPF Window act as a Windows Forms owner, for example as the Parent of an alert, by
 * exposing its native window handle.
 */
using System;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Interop;

namespace Intuit.Dalvevik.Map.UI
{
    //http://msdn.microsoft.com/en-us/library/system.windows.interop.windowinteropHelper(v=vs.110).aspx
    public class WinFormShim : System.Windows.Forms.IWin32Window
    {
        private WindowInteropHelper interopHelper;

        public WinFormShim(Window owner)
        {
            interopHelper = new WindowInteropHelper(owner);
        }

        public IntPtr Handle
        {
            // Read on each access, so it is IntPtr.Zero until the window's native handle exists.
            get { return interopHelper.Handle; }
        }
    }
}
