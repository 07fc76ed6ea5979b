/*
 * Wraps a raw native window handle as an IWin32Window, so the handle can act as the owner of a
 * WinForms dialog.
 */
using System;
using System.Windows.Forms;
namespace Intuit.Dalvevik.Wte.Service.Delivery
{
    public class Win32Window : IWin32Window
    {
        public Win32Window(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
