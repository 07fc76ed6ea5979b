/*
 * Checks printing and saving to PDF through the real views, with the host's dialog and alert
 * commands answered by handlers subscribed on the command mediator. The first test fills two
 * fields of a fresh return and lets the save view write a PDF to a temporary path put into the
 * save dialog. It then reads the page streams back as ASCII text. The second test opens the view
 * through the print manager and records which form set each opening selects. Each handler is
 * unsubscribed in a finally block, so later tests get the default prompts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Start;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Print;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace Tests.Returns
{
    [Collection("ConfigManager")]
    public class PrintTests
    {
        // The text the PDF's pages draw.
        private static string PdfText(string file)
        {
            // Opens the file and joins each page's decoded content stream as ASCII in page order,
            // so text drawn as plain strings can be found with Contains.
            using (PdfDocument document = PdfReader.Open(file, PdfDocumentOpenMode.Modify))
                return string.Concat(document.Pages.Cast<PdfPage>().Select(page => Encoding.ASCII.GetString(page.Contents.CreateSingleContent().Stream.UnfilteredValue)));
        }

        // The save-as-PDF view of the return opens on its official filing forms; Save offers a file
        // named after the return through the dialog command, and the file holds each form with its
        // field values; printing with nothing chosen is refused with an alert.
        [Fact]
        public void ChosenFormsAreSavedAsAPdfHoldingTheirFields()
        {
            // Starts the application so the container resolves the real engine and print services.
            Bootstrap.Start(AppDomain.CurrentDomain.BaseDirectory);
            ServiceMediator.CommandMediator.Publish(ServiceCommands.CloseCurrentTaxReturn, this, EventArgs.Empty);
            ITaxDataModelService engine = Ioc.Resolve<ITaxDataModelService>();
            // The dialog offers this persistence name as the file name, which shows below as Smith
            // 2023.pdf.
            engine.ActiveTaxReturnProject.PersistenceName = "Smith 2023";
            engine.SetFormFieldValue("FW2", "WagesAmt", 0, "52000.00");
            engine.SetFormFieldValue("F1040", "FilingStatus", 0, "Single");
            string pdf = Path.Combine(Path.GetTempPath(), "h26-" + Guid.NewGuid() + ".pdf");
            string offered = null;
            AlertEventArgs alert = null;
            // Answers the save dialog: it records the name the view offered, swaps in the
            // temporary path and reports OK, so the view writes there without a window.
            CommandHandler dialogs = (s, e) =>
            {
                var dialog = (System.Windows.Forms.SaveFileDialog)((IDialogPrompt)s).NativeElement;
                offered = dialog.FileName;
                dialog.FileName = pdf;
                return System.Windows.Forms.DialogResult.OK;
            };
            // Keeps the last alert so its prompt can be checked after the refused print.
            CommandHandler alerts = (s, e) => alert = (AlertEventArgs)e;
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialogs);
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", alerts);
            try
            {
                using (var view = new SavePDFView(true, PrintBundle.OfficialFilingForms))
                {
                    view.Show();
                    // DoEvents lets the form finish loading before its selected set is read.
                    System.Windows.Forms.Application.DoEvents();
                    Assert.Equal(PrintBundle.OfficialFilingForms, view.PrintViewPresenter.SelectedFormSetNode.SetID);
                    // Clicking Print runs the save through the dialog handler above.
                    view.printButton_Click(null, EventArgs.Empty);
                }

                Assert.Equal("Smith 2023.pdf", offered);
                string text = PdfText(pdf);
                Assert.Contains("Form W-2: Wage and Tax Statement", text);
                Assert.Contains("WagesAmt: 52000.00", text);
                Assert.Contains("FilingStatus: Single", text);
                // Only forms of the chosen bundle are written, so the tax summary is left out.
                Assert.DoesNotContain("Tax Summary", text);

                // An empty request context chooses no forms, so the presenter refuses and raises
                // the alert.
                Assert.False(new PrintPresenter().OnPrintClick(new PrintRequestContext()));
                Assert.Equal("Select at least one form to print.", alert.Prompt);
            }
            finally
            {
                ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialogs);
                ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", alerts);
                // Clears the name, since the engine and its return outlive this test.
                engine.ActiveTaxReturnProject.PersistenceName = null;
                File.Delete(pdf);
            }
        }

        // The print manager opens the save-as-PDF view through the host's dialog command: the
        // e-file paperwork on the filing forms, an interview Save button as well; a button of
        // another kind opens nothing.
        [Fact]
        public void PrintManagerOpensTheSaveViewOfTheChosenForms()
        {
            // Collects the form set each opened view selects, in the order the views open.
            var shown = new List<PrintBundle>();
            CommandHandler dialogs = (s, e) =>
            {
                // The proxy's own Show reaches for the WPF owner window, which Mono lacks: the
                // form it holds is shown here instead.
                var view = (SavePDFView)s.GetType().GetField("myDialog", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(s);
                view.Show();
                System.Windows.Forms.Application.DoEvents();
                shown.Add(view.PrintViewPresenter.SelectedFormSetNode.SetID);
                view.Close();
                // Answering Cancel closes the view without writing a file.
                return System.Windows.Forms.DialogResult.Cancel;
            };
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialogs);
            try
            {
                IPrintManager manager = new PrintManager();
                // The e-file paperwork and the Save button each open the view, while the Unknown
                // button opens nothing, so two views are shown and the first opens on the official
                // filing forms.
                manager.SaveEFilePaperwork();
                manager.InterviewPrintControlHandler(7, "Save");
                manager.InterviewPrintControlHandler(7, "Unknown");

                Assert.Equal(2, shown.Count);
                Assert.Equal(PrintBundle.OfficialFilingForms, shown[0]);
            }
            finally
            {
                // Unsubscribes the dialog handler so later tests get the default prompt.
                ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialogs);
            }
        }
    }
}
