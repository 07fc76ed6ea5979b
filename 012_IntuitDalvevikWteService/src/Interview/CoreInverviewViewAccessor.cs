/*
 * Exposes an interop dialog view host as a Windows Forms user control and passes command checks,
 * command execution and calculator pastes through to it. The host is created only when Control is
 * first read, so until then every command method returns false without reaching any host. Dispose
 * releases the host through the usual dispose pattern.
 */
using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
   public class CoreInverviewViewAccessor : IControlAccessor, IDisposable
   {
      IntuitInterop.EzDialogViewHost myHost;

      #region IDisposable Members
      bool disposed = false;
      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      protected virtual void Dispose(bool disposing)
      {
         // Repeat calls do nothing: the host is disposed and cleared only if the first call passes
         // disposing as true, as Dispose() does.
         if (disposed == false)
         {
            if (disposing == true)
            {
               if (myHost != null)
               {
                  myHost.Dispose();
                  myHost = null;
               }
            }
         }
         disposed = true;
      }

      #endregion

      #region IControlAccessor Members

      public System.Windows.Forms.UserControl Control
      {
         get
         {
            // Later reads return the same host until Dispose clears the field.
            if (myHost == null)
            {
               myHost = new IntuitInterop.EzDialogViewHost();
            }
            return myHost;
         }
      }

      #endregion

      #region ICommandTarget Members

      public bool CanExecute(string command, EventArgs args)
      {
         if (myHost == null)
         {
            return false;
         }
         return myHost.UpdateCommand(command);

      }

      public bool Execute(string command, EventArgs args)
      {
         if (myHost == null)
         {
            return false;
         }
         return myHost.ExecuteCommand(command);
      }

      public bool CalculatorPaste(bool execute, string pasteValue)
      {
         if (myHost == null)
         {
            return false;
         }
         return myHost.CalculatorPasteCommand(execute, pasteValue);
      }

      #endregion
   }
}
