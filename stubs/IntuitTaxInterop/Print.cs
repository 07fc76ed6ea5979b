// Stand-in for the native engine's print service (IntuitTaxInterop.Print), a host that can't be had: it lists the machine's printers and the return's form copies (IntuitTaxInterop.TaxDataModel), and prints the chosen ones, each from a new page with its name and field values, to the chosen printer or to a PDF (PDFsharp); no form is open in it, and the return has no partners, so no K-1 packets.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using Intuit.Dalvevik.Wte.Service.Print;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace IntuitTaxInterop
{
    public class Print : IPrint, IPdfPrintService
    {
        private const int LinesPerPage = 45;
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
        public IList<ContainerCopyList> FileableDocuments { get { return Documents(true); } }
        public IList<ContainerCopyList> RecordsDocuments { get { return Documents(true); } }
        public IList<ContainerCopyList> RecommendedDocumentsForRecords { get { return Documents(false); } }
        public IList<ContainerCopyList> AllDocumentNodesForRecords { get { return Documents(false); } }
        public IList<ContainerCopyList> AllFormDocuments { get { return Documents(false); } }
        public IList<ContainerCopyList> ActiveFormDocuments { get { return new List<ContainerCopyList>(); } }

        /// <summary>The form copies of each form set copy of the return; only those filed with it when filingOnly.</summary>
        private static IList<ContainerCopyList> Documents(bool filingOnly)
        {
            ITaxDataModelService model = TaxDataModel.Instance();
            IList<ContainerCopyList> lists = model.EnumerateContainerCopies(new EnumerateContainerCopiesContext(model.ActiveTaxReturnProject));
            if (filingOnly)
            {
                foreach (ContainerCopyList list in lists)
                    list.Containers.RemoveAll(c => !c.PartOfReturn);
            }
            return lists;
        }

        /// <summary>The pages of the forms: each form starts a page with its name, its field values follow.</summary>
        private static List<List<string>> Layout(IEnumerable<ContainerCopy> forms)
        {
            var model = (TaxDataModel)TaxDataModel.Instance();
            var pages = new List<List<string>>();
            foreach (ContainerCopy form in forms)
            {
                string[] address = (form.Address ?? string.Empty).Split('$');
                pages.Add(new List<string>());
                foreach (string line in new[] { (form.LongName ?? form.Address ?? string.Empty).Trim() }.Concat(model.FormFieldLines(address.Length > 1 ? address[1] : address[0])))
                {
                    if (pages[pages.Count - 1].Count == LinesPerPage)
                        pages.Add(new List<string>());
                    pages[pages.Count - 1].Add(line);
                }
            }

            return pages;
        }

        private static List<List<string>> Layout(PrintRequestContext requestContext)
        {
            return Layout(requestContext.PrintList.SelectMany(list => list.Containers));
        }

        private static void WritePdf(string fileName, List<List<string>> pages)
        {
            // Fonts come from the system where PDFsharp finds them, else from the fonts it ships.
            if (GlobalFontSettings.FontResolver == null && GlobalFontSettings.FallbackFontResolver == null)
                GlobalFontSettings.FallbackFontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();
            using (var document = new PdfDocument())
            {
                var font = new XFont("Arial", 10, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.WinAnsi));
                foreach (List<string> lines in pages)
                {
                    using (XGraphics graphics = XGraphics.FromPdfPage(document.AddPage()))
                    {
                        for (int i = 0; i < lines.Count; i++)
                            graphics.DrawString(lines[i], font, XBrushes.Black, 50, 60 + i * 16);
                    }
                }

                document.Save(fileName);
            }
        }

        public void FireOnHelpClick(string helpId)
        {
        }

        public PrintSetupContext FireOnSetupClick(PrintSetupContext setupRequest)
        {
            return setupRequest;
        }

        /// <summary>Prints the chosen forms on the chosen printer (else the default one); false when nothing is chosen or the printer is not installed.</summary>
        public bool FireOnPrintClick(PrintRequestContext requestContext)
        {
            List<List<string>> pages = Layout(requestContext);
            string printer = string.IsNullOrEmpty(requestContext.PrinterName) ? new PrinterSettings().PrinterName : requestContext.PrinterName;
            if (pages.Count == 0 || !PrinterSettings.InstalledPrinters.Cast<string>().Contains(printer))
                return false;
            using (var document = new PrintDocument())
            using (var font = new Font(FontFamily.GenericSansSerif, 10))
            {
                document.PrinterSettings.PrinterName = printer;
                document.PrinterSettings.Copies = (short)requestContext.NumCopies;
                int next = 0;
                document.PrintPage += (sender, e) =>
                {
                    for (int i = 0; i < pages[next].Count; i++)
                        e.Graphics.DrawString(pages[next][i], font, Brushes.Black, 50, 60 + i * 16);
                    e.HasMorePages = ++next < pages.Count;
                };
                document.Print();
            }

            return true;
        }

        /// <summary>Writes the chosen forms to the request's PDF file; false when nothing is chosen or the file can't be written.</summary>
        public bool FireOnSavePDFClick(PrintRequestContext requestContext)
        {
            List<List<string>> pages = Layout(requestContext);
            if (pages.Count == 0 || string.IsNullOrEmpty(requestContext.SavePDFFileName))
                return false;
            try
            {
                WritePdf(requestContext.SavePDFFileName, pages);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }

            return true;
        }

        public void FireOnPreviewClick(PrintRequestContext requestContext)
        {
        }

        public void FireOnPrinterSelectChange(string printerName)
        {
        }

        /// <summary>The pages the chosen forms print on.</summary>
        public PrintPreviewContext GetPrintPreviewContext(PrintRequestContext requestContext)
        {
            return new PrintPreviewContext { EstimatedPageCount = Layout(requestContext).Count };
        }

        /// <summary>No form set here has partners, so no K-1 packets.</summary>
        public List<K1PacketEntry> K1Packets { get { return new List<K1PacketEntry>(); } }

        /// <summary>Writes the return's form copies named by their addresses to the PDF file.</summary>
        public void GeneratePdf(string fileName, List<string> formCopyAddresses)
        {
            WritePdf(fileName, Layout(Documents(false).SelectMany(list => list.Containers).Where(c => formCopyAddresses.Contains(c.Address))));
        }
    }
}
