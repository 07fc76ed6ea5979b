/*
 * Launches URLs and processes through Process.Start behind IProcessStart. Instance lazily creates
 * a default ProcessStart, and its internal setter lets code in this assembly substitute another
 * implementation that JumpToUrl then uses.
 */
using Intuit.Dalvevik.Wte.Service.ProcessStart;
using System.Diagnostics;

namespace Intuit.Dalvevik.Wte.Kernel
{
    public class ProcessStart : IProcessStart
    {
        private static IProcessStart myInstance;

        public static IProcessStart Instance
        {
            get
            {
                if (myInstance == null)
                {
                    myInstance = new ProcessStart();
                }

                return myInstance;
            }

            internal set { myInstance = value; }
        }

        public void StartAtUrl(string url)
        {
            Process.Start(url);
        }
        public void StartProcess(ProcessStartInfo theProcess)
        {
            Process.Start(theProcess);
        }
    }
}
