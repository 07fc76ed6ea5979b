using System;
using System.Windows.Forms;

namespace Intuit.Jalrato.Map.Core.UX
{
    /// <summary>
    /// Creates a general purpose windows handle wrapper around some native win32 objects that typically have no windows classes
    /// within System.Windows.Forms centric
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        /// <summary>
        /// win32 handle to an object
        /// </summary>
        IntPtr mHwnd;

        /// <summary>
        /// The handle is stored as given; the wrapper never releases it.
        /// </summary>
        public WindowWrapper(IntPtr handle)
        {
            // Any IntPtr is accepted, including zero.
            mHwnd = handle;
        }

        /// <summary>
        /// hte actual handle of the window
        /// </summary>
        public IntPtr Handle
        {
            get { return mHwnd; }
        }
    }
}
