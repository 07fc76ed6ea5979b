/*
 * A WindowsFormsHost whose Cropped flag decides how the hosted window moves when WPF repositions
 * it. When not cropped, the host moves and sizes the window itself with an asynchronous
 * SetWindowPos that keeps the z-order and does not activate it. When cropped, positioning is left
 * to the base WindowsFormsHost.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class WindowsFormsHostEx : WindowsFormsHost
    {
        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        private const uint SWP_NOZORDER = 0x4;
        private const uint SWP_NOACTIVATE = 0x0010;
        private const uint SWP_NOCOPYBITS = 0x0100;
        private const uint SWP_ASYNCWINDOWPOS = 0x4000;

        public WindowsFormsHostEx()
        {
            Cropped = false;
        }

        public bool Cropped { get; set; }

        protected override void OnWindowPositionChanged(Rect rcBoundingBox)
        {
            // The handle is zero before the host window exists, and in that case the base handling
            // runs.
            if (!Cropped && this.Handle != IntPtr.Zero)
            {
                SetWindowPos(this.Handle, IntPtr.Zero,
                                (int)rcBoundingBox.X, (int)rcBoundingBox.Y, (int)rcBoundingBox.Width, (int)rcBoundingBox.Height, SWP_NOZORDER | SWP_NOACTIVATE | SWP_ASYNCWINDOWPOS);
            }
            else
            {
                base.OnWindowPositionChanged(rcBoundingBox);
            }
        }
    }
}
