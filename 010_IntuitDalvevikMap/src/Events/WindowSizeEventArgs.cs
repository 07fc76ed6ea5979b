using System;

namespace Intuit.Dalvevik.Map.Events
{
    /// <summary>
    /// Raised by MainWindowResizeEvent when the main window's layout changes.
    /// </summary>
    public class WindowSizeEventArgs : EventArgs
    {
    }
}
