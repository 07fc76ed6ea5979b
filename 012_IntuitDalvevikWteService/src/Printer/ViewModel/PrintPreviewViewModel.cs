/*
 * Turns a local PDF path into an absolute file URI for a print preview window to display, and
 * raises a change notification whenever that URI is set so bound views refresh.
 */
using System;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Intuit.Dalvevik.Wte.Service.Printer.ViewModel
{
    class PrintPreviewViewModel : ViewModelBase
    {

        private Uri myUri;
        public Uri URI
        {
            get { return myUri; }
            // Notifies on every assignment, even when the value is unchanged.
            set
            {
                myUri = value;
                OnPropertyChanged("URI");
            }
        }

        private string myWindowTitle = string.Format("TurboTax {0}", "2023");
        public string WindowTitle
        {
            get { return myWindowTitle; }
        }

        public PrintPreviewViewModel(string path)
        {
            // The #toolbar=0 fragment asks PDF viewers that honour open parameters to hide their
            // toolbar.
            var pathToOpen = "file://" + path + "#toolbar=0";
            Logger.Instance().Debug("temp path  for the PDF is " + pathToOpen);
            URI = new Uri(pathToOpen, UriKind.Absolute);
        }
    }
}
