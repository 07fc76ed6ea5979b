using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Printer.GenericActions;
using Intuit.Dalvevik.Wte.Service.Printer.ViewModel;
using Intuit.Dalvevik.Wte.Service.Printer.Wpf;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Print
{
    /// <summary>
    /// Opens the windows that print, save and view the return's forms, each through the dialog
    /// command of the host: the save-as-PDF view, the print window and the PDF preview.
    /// </summary>
    public class PrintManager : IPrintManager
    {
        private static IPrintManager myInstance;

        public static IPrintManager Instance
        {
            get { return myInstance ?? (myInstance = new PrintManager()); }
        }

        /// <summary>
        /// How many times the return was put up for printing (the e-file upsell counts them with
        /// the e-filings).
        /// </summary>
        public int PrintReturnFlagCount { get; private set; }

        public void PrintEFilePaperwork()
        {
            ShowPrintWindow(PrintSelections.SelectedForms, true, null);
        }

        public void SaveEFilePaperwork()
        {
            ShowSaveWindow(PrintSelections.SelectedForms, true, null);
        }

        public void View(string pdfName)
        {
            Prompt(new WpfDialogPromptProxy(new PreviewWindow(pdfName)));
        }

        /// <summary>
        /// Saves the chosen forms of the form sets (all when none are named) to a preview PDF
        /// through the engine and shows it.
        /// </summary>
        public void View(PrintSelections selection, List<string> formsets)
        {
            IPrint print = PrintService.Instance;
            var request = new PrintRequestContext
            {
                SelectedFormSet = Bundle(selection),
                SavePDFFileName = SaveToPdfPrompt.RandomPdfFileName,
                SavePDFFileView = true
            };
            IList<ContainerCopyList> documents = selection == PrintSelections.AllForms ? print.AllFormDocuments : print.FileableDocuments;
            request.PrintList.AddRange((documents ?? new List<ContainerCopyList>()).Where(list => InFormsets(list, formsets)));
            if (request.PrintList.Count > 0 && print.FireOnSavePDFClick(request) && File.Exists(request.SavePDFFileName))
            {
                View(request.SavePDFFileName);
            }
        }

        public void ShowPrintWindow(PrintSelections selection, bool isEFile, List<string> formsets)
        {
            PrintReturnFlagCount++;
            Prompt(new WpfDialogPromptProxy(new PrintWindow(new PrintSaveViewModel())));
        }

        public void ShowSaveWindow(PrintSelections selection, bool isEFile, List<string> formsets)
        {
            using (var view = new SavePDFView(isEFile, Bundle(selection)))
            {
                Prompt(new FormDialogPromptProxy(view));
            }
        }

        /// <summary>
        /// A print button of the interview: its value names what it does (Print, Save or View).
        /// </summary>
        public void InterviewPrintControlHandler(int controlId, string value)
        {
            PrintHandlerFunctions function;
            if (!Enum.TryParse(value, true, out function))
            {
                return;
            }

            switch (function)
            {
                case PrintHandlerFunctions.Print:
                    ShowPrintWindow(PrintSelections.AllForms, false, null);
                    break;
                case PrintHandlerFunctions.Save:
                    ShowSaveWindow(PrintSelections.AllForms, false, null);
                    break;
                case PrintHandlerFunctions.View:
                    View(PrintSelections.AllForms, null);
                    break;
            }
        }

        private static PrintBundle Bundle(PrintSelections selection)
        {
            return selection == PrintSelections.AllForms ? PrintBundle.AllPrintForms : PrintBundle.OfficialFilingForms;
        }

        private static bool InFormsets(ContainerCopyList list, List<string> formsets)
        {
            return formsets == null || formsets.Count == 0 ||
                   (list.Parent != null && list.Parent.Template != null && formsets.Contains(list.Parent.Template.Id));
        }

        private static void Prompt(object dialog)
        {
            ServiceMediator.CommandMediator.Publish(ServiceCommands.DialogPrompt, dialog, EventArgs.Empty);
        }
    }
}
