namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// The open return as a document: its data in TaxML, as it is saved to the cloud.
    /// </summary>
    public interface ITaxDocument
    {
        string GetTaxML();
    }
}
