/*
 * Plain enum of four navigation trace modes, with Normal as the default.
 */
namespace Intuit.LORVIVIO.Common
{
    public enum NavigationTraceType
    {
        Normal,
        InMemory,
        CloseAll,
        Home
    }
}
