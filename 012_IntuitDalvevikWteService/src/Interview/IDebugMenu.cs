using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// The interview engine's debug menu: its items, and going to one of them.
    /// </summary>
    public interface IDebugMenu
    {
        ICollection<string> DebugMenuItemList { get; }
        void GotoDebugMenuItem(int index);
    }
}
