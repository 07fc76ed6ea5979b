using System;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.Import;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    /// <summary>
    /// The upload-and-autofill screen: the form it fills, the browse command (the view's own
    /// routine, which signs the user in first) and the outcome of the upload.
    /// </summary>
    public class GenericImportViewViewModel : ViewModelBase
    {
        private readonly Action myBrowse;
        private bool? myUploadSucceeded;

        public GenericImportViewViewModel(Action browse)
        {
            myBrowse = browse;
            BrowseCommand = new RelayCommand(() => myBrowse());
        }

        public ICommand BrowseCommand { get; private set; }

        /// <summary>The form the screen uploads for, e.g. "1099-NEC".</summary>
        public string HeaderName
        {
            get
            {
                ImportExtractDataContext context = ExtractFileDataUploadService.Instance.Context;
                return context == null ? string.Empty : context.importViewHeaderName;
            }
        }

        /// <summary>Null until a file is uploaded; then whether its data reached the return.</summary>
        public bool? UploadSucceeded
        {
            get { return myUploadSucceeded; }
            private set
            {
                myUploadSucceeded = value;
                OnPropertyChanged("UploadSucceeded");
            }
        }

        /// <summary>
        /// Uploads the chosen file, has its data extracted and written to the form.
        /// </summary>
        public void UploadData(string filePath)
        {
            UploadSucceeded = ExtractFileDataUploadService.Instance.FDPWorkflow(filePath);
        }
    }
}
