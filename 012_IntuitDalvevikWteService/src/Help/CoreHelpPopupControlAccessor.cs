/*
 * Adapts a HelpPopupHost to the help popup accessor interface, creating the host on the first read
 * of Control. The font, print and navigation methods forward to the host and do nothing until
 * Control has been read. Disposal releases the host once.
 */
using IntuitInterop;
using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    /// <summary>
    /// Implements IHelpPopupControlAccessor.  Acts as an adapter for the HelpPopupHost in IntuitInterop.
    /// </summary>
    public class CoreHelpPopupControlAccessor : IHelpPopupControlAccessor, IDisposable
    {
        private HelpPopupHost myHost;
        private bool disposed;

        public UserControl Control
        {
            get
            {
                // Creates the host lazily, so it exists only after some caller has asked for the
                // control.
                if (myHost == null)
                {
                    myHost = new HelpPopupHost();
                }
                return myHost;
            }
        }

        public void SetSmallFont()
        {
            if (myHost != null)
            {
                myHost.SetSmallFont();
            }
        }

        public void SetLargeFont()
        {
            if (myHost != null)
            {
                myHost.SetLargeFont();
            }
        }

        public void PrintHelp()
        {
            if (myHost != null)
            {
                myHost.PrintHelp();
            }
        }

        public void GoBack()
        {
            if (myHost != null)
            {
                myHost.GoBack();
            }
        }

        public void GoForward()
        {
            if (myHost != null)
            {
                myHost.GoForward();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Call the virtual dispose method and suppress finalisation
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, the host is disposed and released; later forwarding calls become
        /// no-ops, but reading Control would create a new host. The disposed flag makes repeated
        /// calls do nothing.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (myHost != null)
                    {
                        myHost.Dispose();
                        myHost = null;
                    }
                }  
            }
            disposed = true;
        }

        #endregion
    }
}
