/*
 * Holds the configuration keys used to look up the sync mapping file path and the device ID file
 * path.
 */
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public static class TaxReturnSyncConstants
    {
        public static string TaxReturnSyncMappingFileConfigKey = "Intuit.Dalvevik.Wte.Service.TaxReturnSync.TaxReturnSyncMappingFile";
        public static string DeviceIDFilePathConfigKey = "Intuit.Dalvevik.Wte.Service.TaxReturnSync.DeviceIDFilePath";
    }
}
