/*
 * Wraps the interop debug menu behind IDebugMenu as a lazily created static singleton. Both
 * members call DebugMenu.Instance() on each use rather than holding a reference.
 */
using Intuit.Dalvevik.Wte.Service.Interview;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
  public class DebugMenuService : IDebugMenu
  {
    private static IDebugMenu myDebugService;

    /// <summary>
    /// The first read creates the service. The internal setter lets code in the same assembly put
    /// another IDebugMenu in its place, and setting null makes the next read create a new
    /// DebugMenuService.
    /// </summary>
    public static IDebugMenu Instance
    {
      get
      {
        if (myDebugService == null)
        {
          myDebugService = new DebugMenuService();
        }

        return myDebugService;
      }
      internal set
      {
        myDebugService = value;
      }
    }

    public System.Collections.Generic.ICollection<string> DebugMenuItemList
    {
      // The collection returned is whatever the interop menu returns; nothing is copied or
      // filtered here.
      get { return IntuitTaxInterop.DebugMenu.Instance().DebugMenuItemList; }
    }

    public void GotoDebugMenuItem(int index)
    {
      IntuitTaxInterop.DebugMenu.Instance().GotoDebugMenuItem(index);
    }

  }
}
