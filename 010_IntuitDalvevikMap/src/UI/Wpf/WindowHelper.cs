/*
 * Removes the minimize and maximize buttons from a WPF window by clearing those Win32 style bits
 * on its handle.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Intuit.Dalvevik.Map.Win32;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class WindowHelper
    {
        private const int GWL_STYLE = -16;
        private const int WS_MINIMIZEBOX = 0x20000;
        private const int WS_MAXIMIZEBOX = 0x10000;

        public static void DisableMinMaxButtons(Window window)
        {
            if ( window == null )
            {
                return;
            }

            lock (window)
            {
                // WindowInteropHelper.Handle is zero until the window's native source exists, so
                // this must run after the window is created, as WpfDialogPromptProxy does from
                // Loaded.
                WindowInteropHelper wih = new WindowInteropHelper(window);
                IntPtr hWnd = wih.Handle;

                IntPtr currentStyle = NativeMethods.GetWindowLongPtr(hWnd, GWL_STYLE);
                // The style is cut to its low 32 bits, each button bit is cleared, and the value
                // is widened back without sign extension; for example, 0x00CF0000 becomes
                // 0x00CC0000.
                currentStyle = (IntPtr)(long)(uint)((int)currentStyle & ~WS_MINIMIZEBOX);
                currentStyle = (IntPtr)(long)(uint)((int)currentStyle & ~WS_MAXIMIZEBOX);

                NativeMethods.SetWindowLongPtr(hWnd, GWL_STYLE, currentStyle);
            }
        }
    }
}
