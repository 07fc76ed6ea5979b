/*
 * A row whose IsModified always reports true, whatever its contents.
 */
using Intuit.Dalvevik.Map.ViewModel.DltHelperClass;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class DltFormRow : DLTRow
    {
        public override bool IsModified
        {
            get { return true; }
        }
	}
}
