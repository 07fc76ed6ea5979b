namespace Intuit.Dalvevik.Wte.Service.Print {
    using System.Collections.Generic;
    using System.ComponentModel;
    using Intuit.Dalvevik.Wte.Service.TaxDataModel;

    /// <summary>
    /// The IPrintPresenter interface is the shim between the view and the model.  Its primary purpose is to abstract the
    /// model, a couple properties, and three required events.  The rest of the functionality may be hacked in to a certain
    /// degree to accommodate the use of the existing model.
    /// </summary>
    public interface IPrintPresenter {
        /// <summary>
        /// The document gives no rule for how this flag affects which form sets are printed or
        /// listed.
        /// </summary>
        bool FilterFormSet {
            get;
            set;
        }

        /// <summary>
        /// Form-set list supplied by the core. CompareWithPrintFormSetFromCore checks a node copy
        /// against it.
        /// </summary>
        List<Intuit.Dalvevik.Wte.Service.TaxDataModel.ContainerCopyList> PrintFormSetFromCore { get; set; }

        bool CompareWithPrintFormSetFromCore(Intuit.Dalvevik.Wte.Service.TaxDataModel.GroupCopy nodeCopy);

        /// <summary>
        /// Returns the list of documents to be printed
        /// </summary>
        IList<Intuit.Dalvevik.Wte.Service.TaxDataModel.ContainerCopyList> DocumentNodes {
            get;
        }

        /// <summary>
        /// Returns the list of formsets that can be printed
        /// </summary>
        IList<FormSetNode> FormSetNodes {
            get;
        }

        /// <summary>
        /// Returns the current printer info
        /// </summary>
        PrinterList PrinterInfo {
            // Returns the current printer info.
            get;
        }

        /// <summary>
        /// Returns a list of printer names
        /// </summary>
        IList<string> Printers {
            get;
        }

        /// <summary>
        /// Gets the default printer name
        /// </summary>
        string DefaultPrinter {
            get;
        }

        /// <summary>
        /// Gets the default folder to save the pdf.  The presenter should return the path in which we process the active
        /// taxes data file.  This will generally be unique for each file because we already remember the specific file name
        /// and stick it into the edit box.  Therefore if we placed all pdfs in the same folder, we would most likely overwrite
        /// someone else's pdf.
        /// </summary>
        string DefaultSaveDir {
            get;
        }

        /// <summary>
        /// Gets the primary files name of the active tax data file being worked in, so that we may base the use of our default name
        /// of pdf on this particular file
        /// </summary>
        string DefaultSaveName {
            get;
        }

        /// <summary>
        /// A required primary event which notifies all interested clients that the current property on the presenter has changed
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets and retrieves the selected formset node
        /// </summary>
        FormSetNode SelectedFormSetNode {
            get;
            set;
        }

        /// <summary>
        /// Used to allow the view to notify the presenter that it would like to view context sensitive help for the print user control.
        /// </summary>
        void OnHelpClick();

        /// <summary>
        /// The estimated one page count of the selected print request.  Default to 0 when no page count has been estimated
        /// </summary>
        int EstimatedOneCopyPageCount {
            get;
            set;
        }

        /// <summary>
        /// Returns preview details for the request. UpdatePageCountEstimate refreshes
        /// EstimatedOneCopyPageCount for the same kind of request.
        /// </summary>
        PrintPreviewContext GetPreviewInfo(PrintRequestContext context);

        void UpdatePageCountEstimate(PrintRequestContext context);

        /// <summary>
        /// Provides the user with a chance to change formsets selection, number of copies, duplex, and printer settings.
        /// Some of the setting potentially flow back to the printer driver.  These are the driver settings.
        /// </summary>
        /// <param name="setupRequest">The setup request that provides current value to the view</param>
        /// <returns>Returns a filled in PrintSetupContext</returns>
        PrintSetupContext OnSetupClick(PrintSetupContext setupRequest);

        /// <summary>
        /// Provides the user the ability to preview a particular formset.  This will get rendered as xps in a document viewer
        /// window that will allow the user to printer/ save/ ect.
        /// </summary>
        /// <param name="requestContext">The print/preview request that provieds basic information for reading formset information and
        /// stuffing in to one context</param>
        void OnPreviewClick(PrintRequestContext requestContext);

        /// <summary>
        /// Provides the entry point into the formset rendering based on the print/preview request that comes in.
        /// </summary>
        /// <param name="requestContext">The print/preview request that provieds basic information for reading formset information and
        /// stuffing in to one context</param>
        /// <returns>Returns true if print was successful</returns>
        bool OnPrintClick(PrintRequestContext requestContext);

        /// <summary>
        /// Provides the entry point into the formset rendering based on the print/preview request that comes in.
        /// </summary>
        /// <param name="requestContext">The print/preview request that provieds basic information for reading formset information and
        /// stuffing in to one context</param>
        /// <returns>Returns true if save pdf was successful</returns>
        bool OnSavePDF(PrintRequestContext requestContext);

        /// <summary>
        /// Provides the entry point for the view to notify the presenter that a printer in the printer edit box has changed
        /// </summary>
        /// <param name="printerName">The selected printer name</param>
        void OnPrinterSelectChange(string printerName);
    }

    /// <summary>
    /// Provides print package necessities
    /// </summary>
    public static class PrintConst {
        /// <summary>
        /// Gets the property name for the selected formset
        /// </summary>
        public const string SelectedFormSetProperty = "Intuit.Dalvevik.Wte.Service.Print.PrintPresenter.SelectedFormSet";

        /// <summary>
        /// Gets the property name for the estimated page count
        /// </summary>
        public const string EstimatedPageCountProperty = "Intuit.Dalvevik.Wte.Service.Print.PrintPresenter.EstimatedPageCount";
    }
}
