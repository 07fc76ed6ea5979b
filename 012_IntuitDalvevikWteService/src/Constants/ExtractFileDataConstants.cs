/*
 * Holds the import type strings for each supported form and for crypto CSV files;
 * importType1099_IDB names a combined import of three forms in one label.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    public class ExtractFileDataConstants
    {
        public const string importTypeW2 = "W2";
        public const string importType1099NEC = "1099-NEC";
        public const string importType1099B = "1099-B";
        public const string importType1099INT = "1099-INT";
        public const string importType1099DIV = "1099-DIV";
        public const string importType1099_IDB = "1009-INT, 1099-DIV and 1099-B";
        public const string importTypeCryptoCsv = "Crypto";
    }
}
