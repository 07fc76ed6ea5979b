// Stand-in for the native interview engine's debug menu (IntuitTaxInterop.DebugMenu), a host that can't be had: it has no items.
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.Interview;

namespace IntuitTaxInterop
{
    public class DebugMenu : IDebugMenu
    {
        private static DebugMenu sInstance;

        public static IDebugMenu Instance()
        {
            return sInstance ?? (sInstance = new DebugMenu());
        }

        public ICollection<string> DebugMenuItemList
        {
            get { return new List<string>(); }
        }

        public void GotoDebugMenuItem(int index)
        {
        }
    }
}
