
/*
 * Two enums: the e-file print kinds, and the print, save or view actions.
 */
namespace Intuit.Dalvevik.Wte.Service.Printer.GenericActions
{
    public enum EFilePrintTypes
    {
        Paperwork,
        Postmark
    }

    public enum PrintHandlerFunctions
    {
        Print,
        Save,
        View
    }
}
