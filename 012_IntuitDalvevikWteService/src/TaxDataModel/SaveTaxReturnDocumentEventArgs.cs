using System;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Defines the data that a event handler receives when the tax document is saved
    /// </summary>
    public class SaveTaxReturnDocumentEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SaveTaxReturnDocumentEventArgs()
        {
            // Xml is the default, so a handler that never sets SaveAsFormat still saves as Xml.
            // TargetFileName and TaxReturn stay null and SaveAs stays false until the raiser
            // assigns them.
            this.SaveAsFormat = TaxDocumentFormat.Xml;
        }

        /// <summary>
        /// Gets or sets the Tax Return
        /// </summary>
        public TaxReturnProject TaxReturn { get; set; }

        /// <summary>
        /// Gets or sets the format that the tax return is to be saved as
        /// </summary>
        public TaxDocumentFormat SaveAsFormat { get; set; }

        /// <summary>
        /// Gets and sets the target file name the tax return is to be saved as.
        /// </summary>
        public string TargetFileName { get; set; }

        /// <summary>
        /// Gets and sets a flag indicating if the file is to be saved as a different file.
        /// </summary>
        public bool SaveAs { get; set; }
    }
}
