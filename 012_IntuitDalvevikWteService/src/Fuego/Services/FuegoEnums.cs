/*
 * Declares a service's states, with separate failures for loading and for execution, and the two
 * views a web player can show.
 */
namespace Intuit.Dalvevik.Wte.Service.Fuego.Services
{
    internal enum ServiceState
    {
        Started,
        Stopped,
        LoadFailed,
        ExecutionFailed
    }
}

namespace Intuit.Dalvevik.Wte.Service.Fuego.WebPlayer
{
    public enum ActiveViewType
    {
        PlayerView,
        TPSSplitView
    }
}
