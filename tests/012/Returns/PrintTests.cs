using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Print;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Xunit;

namespace Tests.Returns
{
    [Collection("ConfigManager")]
    public class PrintTests
    {
        // Test double of the engine's print service: records what it is asked to save.
        private class EnginePrint : IPrint
        {
            public PrintRequestContext Saved;
            public readonly List<ContainerCopyList> Fileable = new List<ContainerCopyList>();
            public PrinterList Printers { get { return new PrinterList { DefaultPrinter = "PDF" }; } }
            public ContainerTemplate ActiveForm { get { return null; } }
            public IList<ContainerCopyList> FileableDocuments { get { return Fileable; } }
            public IList<ContainerCopyList> RecordsDocuments { get { return null; } }
            public IList<ContainerCopyList> RecommendedDocumentsForRecords { get { return null; } }
            public IList<ContainerCopyList> AllDocumentNodesForRecords { get { return null; } }
            public IList<ContainerCopyList> AllFormDocuments { get { return null; } }
            public IList<ContainerCopyList> ActiveFormDocuments { get { return null; } }
            public void FireOnHelpClick(string helpId) { }
            public PrintSetupContext FireOnSetupClick(PrintSetupContext setupRequest) { return setupRequest; }
            public bool FireOnPrintClick(PrintRequestContext requestContext) { return true; }
            public bool FireOnSavePDFClick(PrintRequestContext requestContext) { Saved = requestContext; return true; }
            public void FireOnPreviewClick(PrintRequestContext requestContext) { }
            public void FireOnPrinterSelectChange(string printerName) { }
            public PrintPreviewContext GetPrintPreviewContext(PrintRequestContext requestContext) { return new PrintPreviewContext { EstimatedPageCount = 3 }; }
        }

        // The save path names the PDF after the open return and hands the chosen forms to the
        // engine; printing nothing is refused with an alert instead of reaching the engine.
        [Fact]
        public void ReturnIsSavedAsPdfThroughThePresenter()
        {
            var engine = new EngineDouble { ActiveTaxReturnProject = new TaxReturnProject { PersistenceName = "Smith 2023" } };
            var print = new EnginePrint();
            CommandHandler tdm = (s, e) => engine;
            AlertEventArgs alert = null;
            CommandHandler alerts = (s, e) => { alert = e as AlertEventArgs; return alert; };
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", tdm);
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", alerts);
            PrintService.Instance = print;
            try
            {
                var presenter = new PrintPresenter();
                Assert.Equal("Smith 2023.pdf", presenter.DefaultSaveName);

                var request = new PrintRequestContext { SavePDFFileName = "/tmp/Smith 2023.pdf", SelectedFormSet = PrintBundle.OfficialFilingForms };
                request.PrintList.Add(new ContainerCopyList());
                Assert.True(presenter.OnSavePDF(request));
                Assert.Same(request, print.Saved);

                presenter.UpdatePageCountEstimate(request);
                Assert.Equal(3, presenter.EstimatedOneCopyPageCount);

                Assert.False(presenter.OnPrintClick(new PrintRequestContext()));
                Assert.Equal("Select at least one form to print.", alert.Prompt);
            }
            finally
            {
                PrintService.Instance = null;
                ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", tdm);
                ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", alerts);
            }
        }

        // The save-as-PDF view opens on the official filing forms and lists their copies; Save
        // asks for the file through the dialog command and hands the listed copies to the engine.
        [Fact]
        public void SavePdfViewSavesTheOfficialFormsToTheChosenFile()
        {
            var engine = new EngineDouble { ActiveTaxReturnProject = new TaxReturnProject { PersistenceName = "Smith 2023" } };
            var print = new EnginePrint();
            var forms = new ContainerCopyList { Parent = new GroupCopy { Template = new GroupTemplate { ShortName = "Federal" } } };
            forms.Containers.Add(new ContainerCopy { LongName = "Form 1040 ", Done = true });
            print.Fileable.Add(forms);
            CommandHandler tdm = (s, e) => engine;
            CommandHandler dialogs = (s, e) => System.Windows.Forms.DialogResult.OK;
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", tdm);
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialogs);
            PrintService.Instance = print;
            try
            {
                using (var view = new SavePDFView())
                {
                    view.Show();
                    System.Windows.Forms.Application.DoEvents();
                    Assert.Equal(PrintBundle.OfficialFilingForms, view.PrintViewPresenter.SelectedFormSetNode.SetID);

                    view.printButton_Click(null, EventArgs.Empty);
                }
                Assert.Equal("Smith 2023.pdf", System.IO.Path.GetFileName(print.Saved.SavePDFFileName));
                Assert.Equal(PrintBundle.OfficialFilingForms, print.Saved.SelectedFormSet);
                Assert.Equal("Form 1040 ", Assert.Single(Assert.Single(print.Saved.PrintList).Containers).LongName);
            }
            finally
            {
                PrintService.Instance = null;
                ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", tdm);
                ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialogs);
            }
        }

        // The print manager opens the save-as-PDF view through the host's dialog command: the
        // e-file paperwork on the filing forms, an interview Save button as well; a button of
        // another kind opens nothing.
        [Fact]
        public void PrintManagerOpensTheSaveViewOfTheChosenForms()
        {
            var engine = new EngineDouble { ActiveTaxReturnProject = new TaxReturnProject { PersistenceName = "Smith 2023" } };
            var shown = new List<PrintBundle>();
            CommandHandler tdm = (s, e) => engine;
            CommandHandler dialogs = (s, e) =>
            {
                // The proxy's own Show reaches for the WPF owner window, which Mono lacks: the
                // form it holds is shown here instead.
                var view = (SavePDFView)s.GetType().GetField("myDialog", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(s);
                view.Show();
                System.Windows.Forms.Application.DoEvents();
                shown.Add(view.PrintViewPresenter.SelectedFormSetNode.SetID);
                view.Close();
                return System.Windows.Forms.DialogResult.Cancel;
            };
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", tdm);
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialogs);
            PrintService.Instance = new EnginePrint();
            try
            {
                IPrintManager manager = new PrintManager();
                manager.SaveEFilePaperwork();
                manager.InterviewPrintControlHandler(7, "Save");
                manager.InterviewPrintControlHandler(7, "Unknown");

                Assert.Equal(2, shown.Count);
                Assert.Equal(PrintBundle.OfficialFilingForms, shown[0]);
            }
            finally
            {
                PrintService.Instance = null;
                ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", tdm);
                ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialogs);
            }
        }
    }
}
