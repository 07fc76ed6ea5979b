/*
 * Project lifecycle states. Closed is zero, so an unset status reads as Closed.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
    public enum ProjectStatus
    {
        Closed = 0,
        Opening,
        Opened,
        Closing
    }
}
