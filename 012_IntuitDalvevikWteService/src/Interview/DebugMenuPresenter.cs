/*
 * Gives UI code the debug menu's item list and a way to jump to an item, by delegating to an
 * IDebugMenu that defaults to the shared DebugMenuService instance and can be replaced.
 */
using Intuit.Dalvevik.Map.Factory;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
  public class DebugMenuPresenter
  {
    IDebugMenu myDebug;
        
    public IDebugMenu DebugMenuService
    {
      get
      {
        // The singleton is fetched on the first read only while no menu has been assigned;
        // assigning null makes the next read fall back to it again.
        if (myDebug == null)
        {
          myDebug = Intuit.Dalvevik.Wte.Service.Interview.DebugMenuService.Instance;
        }

        return myDebug;
      }
      set
      {
        myDebug = value;
      }
    }
                        
    public System.Collections.Generic.ICollection<string> DebugMenuItemList
    {
      get 
      {
        return DebugMenuService.DebugMenuItemList; 
      }
    }


    /// <summary>
    /// The index is passed through unchanged, and no range check is made here.
    /// </summary>
    public void GotoDebugMenuItem(int index)
    {
      DebugMenuService.GotoDebugMenuItem(index);

    }
  }
}
