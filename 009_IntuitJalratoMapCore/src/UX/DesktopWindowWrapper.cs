using Intuit.Jalrato.Map.Core.Native;

namespace Intuit.Jalrato.Map.Core.UX
{
    /// <summary>
    /// In order to use the Desktop Handle for a Modal Dialog in order to bring in to scope the Desktop area.
    /// </summary>
    public class DesktopWindowWrapper : WindowWrapper
    {
        /// <summary>
        /// Creates a windows forms object and assigns the handle of the desktop.
        /// </summary>
        public DesktopWindowWrapper()
            :base(User32NativeMethods.GetDesktopWindow())
        {
        }
    }
}
