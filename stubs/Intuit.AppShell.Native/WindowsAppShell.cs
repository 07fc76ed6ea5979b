// Stand-in for the web shell's host side (Intuit.AppShell.Native.WindowsAppShell): the handler contract and the script-bound object that calls it.
using System.Collections.Generic;
using Intuit.AppShell.Native.ResponseModel;

namespace Intuit.AppShell.Native.WindowsAppShell
{
    /// <summary>
    /// What the host answers to each kind of message from the web shell.
    /// </summary>
    public interface INativeInteractionDelegate
    {
        void analyticsEventHandler(SandBoxResponse response);
        string dataEventHandler(SandBoxResponse response);
        void defaultHandler(Dictionary<string, object> message);
        void displayShellEventHandler(Dictionary<string, object> message);
        void doActionEventHandler(SandBoxResponse response);
        void logEventHandler(SandBoxResponse response);
        void navigationEventHandler(Dictionary<string, object> message);
        void showHelpTopicEventHandler(Dictionary<string, object> message);
        void webShellEventHandler(SandBoxResponse response);
        void widgetEventHandler(Dictionary<string, object> message);
    }

    /// <summary>
    /// The object bound into the page's script as "EmbeddedShell"; it holds the delegate that answers the shell.
    /// </summary>
    public class AsyncBoundObject
    {
        private readonly INativeInteractionDelegate myDelegate;

        public AsyncBoundObject(INativeInteractionDelegate interactionDelegate)
        {
            myDelegate = interactionDelegate;
        }
    }
}
