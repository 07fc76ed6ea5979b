// Stand-in for the native engine's print service (IntuitTaxInterop.Print), a host that can't be had: it lists the machine's printers but has no forms to print or render.
using System.Collections.Generic;
using System.Drawing.Printing;
using Intuit.Dalvevik.Wte.Service.Print;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace IntuitTaxInterop
{
    public class Print : IPrint, IPdfPrintService
    {
        private static Print sInstance;

        public static IPrint Instance()
        {
            return sInstance ?? (sInstance = new Print());
        }

        public PrinterList Printers
        {
            get
            {
                var printers = new PrinterList { DefaultPrinter = new PrinterSettings().PrinterName };
                foreach (string name in PrinterSettings.InstalledPrinters)
                    printers.Names.Add(name);
                return printers;
            }
        }

        public ContainerTemplate ActiveForm { get { return null; } }
        public IList<ContainerCopyList> FileableDocuments { get { return new List<ContainerCopyList>(); } }
        public IList<ContainerCopyList> RecordsDocuments { get { return new List<ContainerCopyList>(); } }
        public IList<ContainerCopyList> RecommendedDocumentsForRecords { get { return new List<ContainerCopyList>(); } }
        public IList<ContainerCopyList> AllDocumentNodesForRecords { get { return new List<ContainerCopyList>(); } }
        public IList<ContainerCopyList> AllFormDocuments { get { return new List<ContainerCopyList>(); } }
        public IList<ContainerCopyList> ActiveFormDocuments { get { return new List<ContainerCopyList>(); } }

        public void FireOnHelpClick(string helpId)
        {
        }

        public PrintSetupContext FireOnSetupClick(PrintSetupContext setupRequest)
        {
            return setupRequest;
        }

        public bool FireOnPrintClick(PrintRequestContext requestContext)
        {
            return false;
        }

        public bool FireOnSavePDFClick(PrintRequestContext requestContext)
        {
            return false;
        }

        public void FireOnPreviewClick(PrintRequestContext requestContext)
        {
        }

        public void FireOnPrinterSelectChange(string printerName)
        {
        }

        public PrintPreviewContext GetPrintPreviewContext(PrintRequestContext requestContext)
        {
            return new PrintPreviewContext();
        }

        /// <summary>The empty return has no partners, so no K-1 packets.</summary>
        public List<K1PacketEntry> K1Packets { get { return new List<K1PacketEntry>(); } }

        public void GeneratePdf(string fileName, List<string> formCopyAddresses)
        {
        }
    }
}
