/*
 * Defines the filter choices for which forms are shown: all forms or only those with data.
 */
namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel
{
    public enum FilterOption
    {
        Unknown = 0,
        ShowAllForms = 1,
        ShowFormsWithData = 2,
    }
}
