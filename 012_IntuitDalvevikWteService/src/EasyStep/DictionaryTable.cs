using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.EasyStep
{
    /// <summary>
    /// The result strings that the import screens hand to the interview's action command.
    /// </summary>
    public static class DictionaryTable
    {
        public const string kEPRC_Unknown = ResultCodes.kStrEPRC_Unknown;
        public const string kEPRC_Done = ResultCodes.kStrEPRC_Done;
        public const string kEPRC_Button7 = ResultCodes.kStrEPRC_Button7;
        public const string kEPRC_Button8 = ResultCodes.kStrEPRC_Button8;
    }
}
