namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.Import
{
    /// <summary>
    /// What an upload-and-autofill import works on: the form copy it fills, the names it shows and
    /// reports under, and how the uploaded document is read.
    /// </summary>
    public class ImportExtractDataContext
    {
        /// <summary>The form copy (its uuid) the extracted data goes to; also the imported source's account id.</summary>
        public string typeUUID { get; set; }
        public string finacialImportName { get; set; }
        public string financialImportSource { get; set; }
        /// <summary>The flow named in the metrics, e.g. "1099-NEC" or "Crypto".</summary>
        public string importType { get; set; }
        /// <summary>The form the data is parsed into, e.g. "F1099NEC".</summary>
        public string importName { get; set; }
        public string extractionType { get; set; }
        public string importViewHeaderName { get; set; }
        public string docUploadType { get; set; }
        public bool useMEFFormMLLib { get; set; }
    }
}
