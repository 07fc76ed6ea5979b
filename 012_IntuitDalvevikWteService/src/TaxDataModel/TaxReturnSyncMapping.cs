
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// This class is used to store TaxReturnSyncMapping data.
    /// Mapping of local/cloud IDs for a given tax return.
    /// </summary>
    public class TaxReturnSyncMapping
    {
        /// <summary>
        /// Unique GUID for a tax return for local.
        /// </summary>
        public string LocalID { get; set; }

        /// <summary>
        /// Local File Path of a tax return file.
        /// </summary>
        public string LocalFilePath { get; set; }

        /// <summary>
        /// Unique GUID for a tax return for cloud.
        /// </summary>
        public string CloudID { get; set; }

        /// <summary>
        /// Combination of Unique GUID and count of system changes.
        /// </summary>
        public string CloudVersion { get; set; }
    }
}
