namespace Intuit.Dalvevik.Wte.Service.Printer.ViewModel
{
    /// <summary>
    /// The print and save window's view model: it closes its window through the handler the
    /// window gives it.
    /// </summary>
    public class PrintSaveViewModel
    {
        public CloseWindowHandler ClosePrintWindow { get; set; }
    }
}
