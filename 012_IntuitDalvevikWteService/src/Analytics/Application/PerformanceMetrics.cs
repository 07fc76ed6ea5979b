/*
 * Captures a named performance sample with a caller-supplied time and the process's private memory
 * in megabytes, read once in the constructor, so the memory figure reflects the moment the object
 * is built.
 */
using System.Diagnostics;
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Application
{
    public class PerformanceMetrics : ApplicationMetrics
    {        
        public string EventName { get; set; }
        public long TimeRecorded { get; set; }
        public long MemoryUsage { get; set; }

        public PerformanceMetrics(string eventName, long timeRecorded)
        {
            this.EventName = eventName;
            this.TimeRecorded = timeRecorded;

            // The process handle is disposed right after the read; integer division truncates, so
            // 157,286,400 bytes gives 150 and anything under 1,048,576 bytes gives 0.
            using (Process currentProcess = Process.GetCurrentProcess())
            {
                //Converts Bytes into Megabytes
                this.MemoryUsage = currentProcess.PrivateMemorySize64 / 1048576;
            }
        }
    }
}
