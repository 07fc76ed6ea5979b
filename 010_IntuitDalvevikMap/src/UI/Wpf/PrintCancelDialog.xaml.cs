using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Printing;
using System.Windows;
using Intuit.Dalvevik.Map.Resources;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// Interaction logic for PrintCancelDialog.xaml
    /// </summary>
    public partial class PrintCancelDialog
    {
        /// <summary>
        /// Set by the Cancel button, by EndPrint when the pipeline reports a cancel, when printing
        /// throws, or by Closed when the window closes before printing finished. The print-thread
        /// callbacks read it at every stage.
        /// </summary>
        public bool WasCanceled;
        public int PageCount;
        private PrintDocument myPrintDocument;
        private DelegatingPrintController myPrintController;
        private PrintController myOldPrintController;
        private int myPage;
        private bool myPrintComplete;

        public PrintCancelDialog()
        {
            this.InitializeComponent();
            this.statusText.Content = string.Empty;
            this.WasCanceled = false;
            this.PageCount = 0;
            this.myPage = 0;
            this.myPrintComplete = false;
        }

        /// <summary>
        /// Get or set the header.
        /// </summary>
        public string StatusHeader
        {
            get { return this.statusHeader.Content as string; }
            set { this.statusHeader.Content = value; }
        }

        /// <summary>
        /// Sends the report to the print and returns true if the user has not canceled the print.
        /// </summary>
        /// <param name="printDocument">Print Document</param>
        public bool SendToPrinter(PrintDocument printDocument)
        {
            // InitializeForSend must come before ShowDialog because the Loaded handler it attaches
            // is what starts printing.
            this.InitializeForSend(printDocument);
            this.ShowDialog();

            if (this.WasCanceled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Initialize the print cancel dialog box for printing. This is exposed so that it can be used modelessly.
        /// A Loaded handler on the dialog box will begin the printing asynchronously, so this should be done before
        /// the ShowDialog call.
        /// </summary>
        /// <param name="printDocument">Print Document</param>
        public void InitializeForSend(PrintDocument printDocument)
        {
            this.myPrintDocument = printDocument;
            this.Loaded += this.PrintCancelDialog_Loaded;
            this.Closed += this.PrintCancelDialog_Closed;
        }

        private void PrintCancelDialog_Loaded(Object sender, RoutedEventArgs e)
        {
            // The document's own controller is kept so Closed can put it back.
            this.myOldPrintController = this.myPrintDocument.PrintController;
            this.myPrintController = new DelegatingPrintController();
            this.myPrintController.StartPrint += this.myPrintController_StartPrint;
            this.myPrintController.EndPrint += this.myPrintController_EndPrint;
            this.myPrintController.StartPage += this.myPrintController_StartPage;
            this.myPrintController.EndPage += this.myPrintController_EndPage;
            this.myPrintDocument.PrintController = this.myPrintController;
            (new Action(() =>
            {
                try
                {
                    this.myPrintDocument.Print();
                }
                catch (Exception)
                {
                    this.WasCanceled = true;
                }
                finally
                {
                    // Close is queued rather than called because this runs on the print thread.
                    this.Dispatcher.BeginInvoke(new Action(this.Close), System.Windows.Threading.DispatcherPriority.Normal);
                }
            })).BeginInvoke(a => { }, null);
        }

        private void PrintCancelDialog_Closed(Object sender, EventArgs e)
        {
            // This is null when the window closed before Loaded ran, so there is nothing to unhook
            // or restore.
            if ( this.myPrintController != null )
            {
                this.myPrintController.StartPrint -= this.myPrintController_StartPrint;
                this.myPrintController.EndPrint -= this.myPrintController_EndPrint;
                this.myPrintController.StartPage -= this.myPrintController_StartPage;
                this.myPrintController.EndPage -= this.myPrintController_EndPage;
                if ( this.myOldPrintController != null )
                {
                    this.myPrintDocument.PrintController = this.myOldPrintController;
                }
                this.myOldPrintController = null;
            }

            // If the printing was canceled before completion by the user closing us, set our cancel flag.
            if ( !this.myPrintComplete )
            {
                this.WasCanceled = true;
            }
        }

        private void myPrintController_StartPrint(PrintDocument document, PrintEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action<string>(this.UpdateStatusText), System.Windows.Threading.DispatcherPriority.Normal, string.Empty);
            // Copying the flag into Cancel at each stage is what stops the print job after the
            // user cancels.
            e.Cancel = this.WasCanceled;
        }

        private void myPrintController_StartPage(PrintDocument document, PrintPageEventArgs e)
        {
            // The first page shows as 1. When PageCount is 0 the total is treated as unknown, so
            // only the current page is shown. For example, the third page of 5 formats with 3 and
            // 5.
            this.myPage++;
            var message = this.PageCount > 0
                              ? string.Format(CS_Resource.Printing_Multiple_Pages, this.myPage, this.PageCount)
                              : string.Format(CS_Resource.Printing_Single_Page, this.myPage);

            this.Dispatcher.BeginInvoke(new Action<string>(this.UpdateStatusText), System.Windows.Threading.DispatcherPriority.Normal, message);
            e.Cancel = this.WasCanceled;
        }

        private void myPrintController_EndPage(PrintDocument document, PrintPageEventArgs e)
        {
            e.Cancel = this.WasCanceled;
        }

        private void myPrintController_EndPrint(PrintDocument document, PrintEventArgs e)
        {
            // A cancel reported by the pipeline is folded into WasCanceled so SendToPrinter
            // returns false.
            if ( e.Cancel )
            {
                this.WasCanceled = true;
            }
            e.Cancel = this.WasCanceled;
            // Marks completion so Closed does not treat this close as a user cancel.
            this.myPrintComplete = true;
        }

        private void UpdateStatusText(string text)
        {
            this.statusText.Content = text;
        }

        [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
                          Justification = "ignore - displaying maps is a low level thing and they shouldn't stop interaction." )]
        internal void cancel_Click(Object sender, RoutedEventArgs e)
        {
            // Disabled so it fires once. The flag takes effect at the next print event, not
            // immediately.
            this.cancel.IsEnabled = false;
            this.WasCanceled = true;
        }
    }

    /// <summary>
    /// Proxy wrapper to the System.Windows.Controls.PrintDialog used to abstract away the visual component
    /// for Unit Testing purposes.
    /// </summary>
    public class PrintDialogPromptProxy : IDialogPrompt
    {
        private System.Windows.Controls.PrintDialog myDialog;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dialog">The System.Windows.Controls.PrintDialog to wrap</param>
        public PrintDialogPromptProxy( System.Windows.Controls.PrintDialog dialog )
        {
            this.myDialog = dialog;
        }

        #region Implementation of IDialogPrompt

        /// <summary>
        /// Wrapper for PrintDialog.ShowDialog.
        /// </summary>
        /// <returns>True if ok or false if canceled.</returns>
        public object ShowModal()
        {
            // PrintDialog.ShowDialog returns a nullable bool, which is returned boxed.
            return this.myDialog.ShowDialog();
        }

        /// <summary>
        /// The dialog's parent window (optional).
        /// </summary>
        public object Parent { get; set; }

        /// <summary>
        /// Unused.
        /// </summary>
        public void ShowModeless()
        {
        }

        /// <summary>
        /// Unused.
        /// </summary>
        public void CloseModeless()
        {
        }

        /// <summary>
        /// The native dialog encapsulated.
        /// </summary>
        /// <value>The native element.</value>
        public object NativeElement
        {
            get { return this.myDialog; }
        }

        #endregion
    }
}
