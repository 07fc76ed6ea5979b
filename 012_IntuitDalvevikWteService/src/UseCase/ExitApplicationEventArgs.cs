using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Asks the shell to close the program (Commands.ExitApplication).
    /// </summary>
    public class ExitApplicationEventArgs : EventArgs
    {
    }
}
