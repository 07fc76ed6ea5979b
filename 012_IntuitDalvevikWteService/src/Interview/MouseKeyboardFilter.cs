/*
 * Application message filter that discards left and right mouse button presses and key down, key
 * up and character messages before they reach any control, while all other messages pass through.
 */
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
  public class MouseKeyboardFilter  : IMessageFilter
  {
    const int WM_LBUTTONDOWN = 0x201;
    const int WM_RBUTTONDOWN = 0x204;
    const int WM_KEYDOWN     = 0x100;
    const int WM_KEYUP       = 0x101;
    const int WM_CHAR        = 0x102;

    //This filter rejects mouse & keyboard events.
      public bool PreFilterMessage(ref Message m)
      {
       if ((m.Msg == WM_LBUTTONDOWN)
          ||     (m.Msg == WM_RBUTTONDOWN)
              ||     (m.Msg == WM_KEYDOWN)
              ||     (m.Msg == WM_KEYUP)
              ||     (m.Msg == WM_CHAR))
       {
        // Returning true from PreFilterMessage tells WinForms the message was handled, so it is
        // never dispatched.
        return true;
       }
      return false;
     }
  }
}
