/*
 * Freezes painting of a Windows Forms control for as long as an instance lives, then restores it
 * on Dispose. The constructor turns redraw off with WM_SETREDRAW and saves the control's event
 * mask, and Dispose(true) puts the mask back, turns redraw on and repaints. Creating one before a
 * batch of edits and disposing it afterwards, for example with a using block, keeps the
 * intermediate states from being drawn.
 */
using System;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Core.Specific.Native;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Esd.Client.Common;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    internal class FlickerBeGoneHelper : IDisposable
    {
        #region constructors and destructors

        #region public constructors

        #region public FlickerBeGoneHelper(Control control)
        /// <summary>
        /// Reading control.Handle creates the window handle if it does not exist yet, so the
        /// control must be able to create its handle here.
        /// </summary>
        public FlickerBeGoneHelper(Control control)
        {
            //Store the control
            this.mControl = control;

            //Stop redrawing
            User32NativeMethods.SendMessage(new HandleRef(mControl, this.mControl.Handle), User32Constants.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);

            //Remember the current event mask
            this.mEventMask = User32NativeMethods.SendMessage(
                new HandleRef(mControl, this.mControl.Handle), EM_GETEVENTMASK, IntPtr.Zero, IntPtr.Zero);
        }
        #endregion

        #endregion

        #region public destructors

        #region ~FlickerBeGoneHelper()
        ~FlickerBeGoneHelper()
        {
            // Passing false means no window messages are sent from the finalizer thread, so a
            // leaked instance leaves redraw off.
            this.Dispose(false);
        }
        #endregion

        #endregion

        #endregion

        #region methods

        #region public methods

        #region Dispose()
        public void Dispose()
        {
            this.Dispose(true);
            // Cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
        #endregion

        #endregion

        #region private methods

        #region private void Dispose(bool disposing)
        private void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops, so redraw is restored and the control refreshed
            // only once.
            if (!this.mDisposed)
            {
                if (disposing)
                {
                    //Restore event mask
                    User32NativeMethods.SendMessage(
                        new HandleRef(mControl, this.mControl.Handle), User32Constants.EM_SETEVENTMASK, IntPtr.Zero, this.mEventMask);

                    //Turn on redraw notification
                    User32NativeMethods.SendMessage(
                        new HandleRef(mControl, this.mControl.Handle), User32Constants.WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);

                    //Force a refresh
                    this.mControl.Refresh();
                }
                // Set on both paths, so a later call does nothing.
                this.mDisposed = true;
            }
        }
        #endregion

        #endregion

        #endregion

        #region members

        #region private constants

        #region uint EM_GETEVENTMASK
        /// <summary>
        /// Win32 message value used to read the control's current event mask.
        /// </summary>
        private const uint EM_GETEVENTMASK = 0x043B;
        #endregion

        #endregion

        #region private members

        #region bool mDisposed
        private bool mDisposed;
        #endregion

        #region Control mControl
        private Control mControl;
        #endregion

        #region IntPtr mEventMask
        /// <summary>
        /// Event mask saved by the constructor and sent back as the lParam of EM_SETEVENTMASK in
        /// Dispose.
        /// </summary>
        private IntPtr mEventMask;
        #endregion

        #endregion

        #endregion
    }
}
