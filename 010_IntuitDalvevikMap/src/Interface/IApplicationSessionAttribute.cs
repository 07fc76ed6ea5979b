/*
 * Exposes two settable flags: first launch after installation, and launch after update.
 */
namespace Intuit.Dalvevik.Map.Interface
{
    public interface IApplicationSessionAttribute
    {
        bool IsFirstLaunchAfterInstallation { get; set; }
        bool IsLaunchedAfterUpdate { get; set; }
    }
}
