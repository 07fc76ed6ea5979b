
/*
 * A parameterless void delegate type whose invocation carries no data.
 */
namespace Intuit.Dalvevik.Wte.Service.Printer.ViewModel
{
    public delegate void CloseWindowHandler();
}
