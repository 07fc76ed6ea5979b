/*
 * Runtime lifecycle states. NotStarted is zero, so an unset status reads as NotStarted.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
    public enum RuntimeStatus
    {
        NotStarted = 0,
        Starting,
        Running,
        Stopping,
        Stopped
    }
}
