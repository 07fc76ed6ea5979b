
/*
 * States are numbered from 1, so default(DialogState), which is 0, matches no member.
 */
namespace Intuit.Dalvevik.Wte.Service.Reporter.Reporter
{
    public enum DialogState
    {
        Start = 1,
        Failure = 2,
        Success = 3,
        Progress = 4,
        Default = 5
    }
}
