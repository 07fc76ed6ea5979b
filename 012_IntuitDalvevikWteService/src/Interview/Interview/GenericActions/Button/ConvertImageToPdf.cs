using System;
using Intuit.Dalvevik.Map;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Button
{
    public partial class ConvertImageToPdf
    {
        /// <summary>
        /// Writes the image on one page of its own size into a new PDF at pdfPath; false if the
        /// image can't be read or the PDF can't be written.
        /// </summary>
        public static bool CreatePDF(string imagePath, string pdfPath)
        {
            try
            {
                using (PdfDocument document = new PdfDocument())
                using (XImage image = XImage.FromFile(imagePath))
                {
                    PdfPage page = document.AddPage();
                    page.Width = XUnit.FromPoint(image.PointWidth);
                    page.Height = XUnit.FromPoint(image.PointHeight);
                    using (XGraphics graphics = XGraphics.FromPdfPage(page))
                    {
                        graphics.DrawImage(image, 0, 0, image.PointWidth, image.PointHeight);
                    }
                    document.Save(pdfPath);
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Instance().Error("Unable to convert " + imagePath + " to PDF: " + e.Message);
                return false;
            }
        }
    }
}
