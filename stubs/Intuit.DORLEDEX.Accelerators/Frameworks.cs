// Stand-in for the host's framework contract: a module that installs its services into the container.
namespace Intuit.DORLEDEX.Accelerators.Frameworks
{
    public interface IFramework
    {
        void Install();
        void ShutDown();
    }
}
