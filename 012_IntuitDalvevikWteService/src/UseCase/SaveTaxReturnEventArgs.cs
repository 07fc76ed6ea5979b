using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Asks the shell to save the open return; with SaveAs the user picks the file first.
    /// </summary>
    public class SaveTaxReturnEventArgs : EventArgs
    {
        public bool SaveAs { get; set; }
    }
}
