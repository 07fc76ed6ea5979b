using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.EasyStep
{
    /// <summary>
    /// The result strings that EasyStep actions hand back to the interview.
    /// </summary>
    public static class EasyStepResult
    {
        public const string TRUE = ResultCodes.kStrEPRC_True;
        public const string FALSE = ResultCodes.kStrEPRC_False;
        public const string UNKNOWN = ResultCodes.kStrEPRC_Unknown;
    }
}
