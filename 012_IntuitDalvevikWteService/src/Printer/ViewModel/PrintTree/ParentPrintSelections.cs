/*
 * Says what a parent print-tree node selects: records, forms, or nothing.
 */
using Intuit.Dalvevik.Wte.Service.Printer.ViewModel.PrintTree;

namespace Intuit.Dalvevik.Wte.Service.Printer.ViewModel.PrintTree
{
    public enum ParentPrintSelections
    {
        Records,
        FormSelection,
        None
    }
}
