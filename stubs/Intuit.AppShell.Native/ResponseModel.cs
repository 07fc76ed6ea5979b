// Stand-in for the web shell's message payloads (Intuit.AppShell.Native.ResponseModel): the fields the host reads.
using System.Collections.Generic;

namespace Intuit.AppShell.Native
{
    /// <summary>
    /// Level of a log message sent by the web shell.
    /// </summary>
    public enum LogLevel
    {
        FATAL,
        ERROR,
        WARNING,
        INFO,
        DEBUG
    }
}

namespace Intuit.AppShell.Native.ResponseModel
{
    /// <summary>
    /// One message from the web shell: its type and its payload.
    /// </summary>
    public class SandBoxResponse
    {
        public string type { get; set; }
        public object payload { get; set; }
    }

    /// <summary>
    /// Base of the payloads the web shell posts with an event.
    /// </summary>
    public class BaseEventPayload
    {
    }

    public class AnalyticsEvent
    {
        public string eventName { get; set; }
        public Dictionary<string, object> eventData { get; set; }
    }

    public class DoAction
    {
        public string action { get; set; }
        public Dictionary<string, object> data { get; set; }
    }

    public class Logging
    {
        public int level { get; set; }
        public string message { get; set; }
    }

    public class Data
    {
        public List<string> dataList { get; set; }
    }
}
