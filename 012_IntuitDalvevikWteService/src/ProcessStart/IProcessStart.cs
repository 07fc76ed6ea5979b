using System.Diagnostics;

namespace Intuit.Dalvevik.Wte.Service.ProcessStart
{
    /// <summary>
    /// Starts a URL in its shell handler or a process; the kernel's ProcessStart implements it.
    /// </summary>
    public interface IProcessStart
    {
        void StartAtUrl(string url);

        void StartProcess(ProcessStartInfo theProcess);
    }
}
