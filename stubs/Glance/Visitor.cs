// Stand-in for the screen-share visitor SDK (Glance): holds the group and the masked elements; a session cannot start, as no screen-share service is reached.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Glance
{
    public enum EventCode
    {
        AsyncAuthenticationSucceeded,
        AsyncErrorAuthenticationFailed,
        AsyncErrorConflictingSessionState,
        ConnectionFailed,
        InternetConnectionDropped,
        RemoteAgentConnected,
        ScreenSharingResumeSucceeded,
        SessionEnded,
        SessionStarted
    }

    public enum EventType
    {
        Info,
        Error,
        DiagnosticWarn,
        DiagnosticError
    }

    public class Event
    {
        public EventCode code;
        public EventType type;
        public string message;
        public Dictionary<string, string> properties = new Dictionary<string, string>();
    }

    public delegate bool VisitorEventHandler(Event e);

    public class ApplicationParams
    {
        public IntPtr window;
    }

    public class DisplayParams
    {
        public ApplicationParams application = new ApplicationParams();
        public string displayName;
    }

    public class StartParams
    {
        public DisplayParams displayParams = new DisplayParams();
        public string key;
    }

    public static class Visitor
    {
        private static int? group;
        private static List<UIElement> masked = new List<UIElement>();

        public static event VisitorEventHandler OnEvent;

        public static void Init(int groupId, string token, string name, string email, string phone)
        {
            group = groupId;
        }

        /// <summary>No screen-share service is reached: the visitor hears that the connection failed.</summary>
        public static void StartSession(StartParams startParams)
        {
            Raise(new Event
            {
                code = EventCode.ConnectionFailed,
                type = EventType.Error,
                message = group == null ? "The visitor is not initialised" : "The screen-share service cannot be reached"
            });
        }

        public static void EndSession()
        {
        }

        public static void Pause(bool pause)
        {
        }

        public static void SetMaskedElements(List<UIElement> elements)
        {
            masked = new List<UIElement>(elements);
        }

        private static void Raise(Event e)
        {
            VisitorEventHandler handler = OnEvent;
            if (handler != null)
            {
                handler(e);
            }
        }
    }
}
