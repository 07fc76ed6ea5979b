namespace Intuit.Dalvevik.Wte.Kernel.Core
{
    /// <summary>
    /// None is zero. All other codes start at 1001, so a default value never matches a real result.
    /// </summary>
    public enum EasyStepResultCodeType
    {
        None = 0,
        Unknown = 1001,
        True = 1002,
        False = 1003,
        Back = 1004,
        Done = 1005,
        Enter = 1006,
        Button1 = 1007,
        Button2 = 1008,
        Button3 = 1009,
        // Codes of the user-control screens and the import flow, kept apart from the kEPRC range.
        PrevScreen = 2001,
        NextScreen,
        PrevScreenFromImport,
        Continue,
        Cancel,
        Invalid,
        Jump,
        Finish,
        ReturnToFinishMap,
        kESRC_BACK,
        kESRC_NEXT,
        kESRC_SKIP,
        RE_ENTRY,
        CONTINUE_SURVEY,
        INTUIT_BACK
    }
}
