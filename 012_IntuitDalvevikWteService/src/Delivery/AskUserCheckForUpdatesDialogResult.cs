/*
 * Holds a WinForms DialogResult given at construction and exposes it read-only through
 * dialogResult; nothing in the class changes it afterwards.
 */
using Intuit.Dalvevik.Map.Mediator;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Delivery
{
    class AskUserCheckForUpdatesDialogResult
    {
        private DialogResult myDialogResult;

        public AskUserCheckForUpdatesDialogResult(DialogResult result)
        {
            myDialogResult = result;
        }
        public DialogResult dialogResult { get { return myDialogResult; } }
    }
}
