/*
 * Extends the standard print controller so outside code can observe each print phase. Every
 * override first raises its matching event and then runs the base behaviour. A Win32Exception from
 * the base is logged and turns into a cancelled job through e.Cancel. Exceptions thrown by
 * subscribers are not caught and escape before the base call.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;

namespace Intuit.Dalvevik.Map.UI.Wpf
{

    /// <summary>
    /// Custom DelegatingPrintController for CEF Printing
    /// </summary>
    public class DelegatingPrintController : StandardPrintController
    {
        /// <summary>
        /// constructor
        /// </summary>
        public DelegatingPrintController()
        {
        }

        /// <summary>
        /// Subscribers run before the base controller acts and receive the same event arguments, so
        /// they can also set Cancel.
        /// </summary>
        public event Action<PrintDocument, PrintEventArgs> StartPrint;
        public event Action<PrintDocument, PrintEventArgs> EndPrint;
        public event Action<PrintDocument, PrintPageEventArgs> StartPage;
        public event Action<PrintDocument, PrintPageEventArgs> EndPage;

        public override void OnStartPrint(PrintDocument document, PrintEventArgs e)
        {
            if (StartPrint != null)
                StartPrint(document, e);

            try
            {
                base.OnStartPrint(document, e);
            }
            catch (Win32Exception ex)
            {
                Logger.Instance().Error("Exception thrown from StandardPrintController.OnStartPrint(); canceling print job", ex);
                e.Cancel = true;
            }
        }

        public override void OnEndPrint(PrintDocument document, PrintEventArgs e)
        {
            if (EndPrint != null)
                EndPrint(document, e);

            try
            {
                base.OnEndPrint(document, e);
            }
            catch (Win32Exception ex)
            {
                Logger.Instance().Error("Exception thrown from StandardPrintController.OnEndPrint(); canceling print job", ex);
                e.Cancel = true;
            }
        }

        public override System.Drawing.Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
        {
            if (StartPage != null)
                StartPage(document, e);

            try
            {
                return base.OnStartPage(document, e);
            }
            catch (Win32Exception ex)
            {
                Logger.Instance().Error("Exception thrown from StandardPrintController.OnStartPage(); canceling print job", ex);
                e.Cancel = true;
            }

            // Reached only after a caught Win32Exception, so the null Graphics always comes with
            // e.Cancel set to true.
            return null;
        }

        public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
        {
            if (EndPage != null)
                EndPage(document, e);

            try
            {
                base.OnEndPage(document, e);
            }
            catch (Win32Exception ex)
            {
                Logger.Instance().Error("Exception thrown from StandardPrintController.OnEndPage(); canceling print job", ex);
                e.Cancel = true;
            }
        }
    }
}
