// Stand-in for the native interview engine's dialog view (IntuitInterop.EzDialogViewHost), a host that can't be had: an empty control that takes no commands.
using System.Windows.Forms;

namespace IntuitInterop
{
    public class EzDialogViewHost : UserControl
    {
        /// <summary>Whether the engine's view can run the command now; the stand-in has none.</summary>
        public bool UpdateCommand(string command)
        {
            return false;
        }

        public bool ExecuteCommand(string command)
        {
            return false;
        }

        public bool CalculatorPasteCommand(bool execute, string pasteValue)
        {
            return false;
        }
    }
}
