using System;
using System.Windows.Forms;

using Intuit.Jalrato.Map.Core.Native;

namespace Intuit.Jalrato.Map.Core.UX
{
    /// <summary>
    /// Wraps the handle of the desktop window.
    /// </summary>
    internal class DesktopWindowWrapper : WindowWrapper
    {
        /// <summary>
        /// Gives dialogs a desktop owner when no application window is at hand.
        /// </summary>
        public DesktopWindowWrapper()
            : base(User32NativeMethods.GetDesktopWindow())
        {
        }
    }

    /// <summary>
    /// Exposes a native window handle as an IWin32Window.
    /// </summary>
    internal class WindowWrapper : IWin32Window
    {
        /// <summary>
        /// Zero is the null window handle until the constructor sets it.
        /// </summary>
        private IntPtr mHwnd = (IntPtr)0;

        public WindowWrapper(IntPtr handle)
        {
            this.mHwnd = handle;
        }

        public IntPtr Handle
        {
            get
            {
                return this.mHwnd;
            }
        }
    }
}
