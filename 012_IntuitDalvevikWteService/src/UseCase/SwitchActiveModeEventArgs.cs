using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Asks the shell to show another mode of the main window (interview, forms, import, ...).
    /// </summary>
    public class SwitchActiveModeEventArgs : EventArgs
    {
        public enum Mode
        {
            Interview,
            FORMS,
            IMPORT,
            CD,
            Setup,
            StandAloneMode,
            Exit
        }

        public SwitchActiveModeEventArgs(Mode newMode)
        {
            NewMode = newMode;
        }

        public Mode NewMode { get; private set; }
    }
}
