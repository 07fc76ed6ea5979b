/*
 * Read-only holder for one formset name taken from an ENTRY element; the constructor stores the
 * name as given, and FormsetName exposes it for binding.
 */
namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.ElectronicFiling
{
    public class SelectedFormsetInfo
    {
        private string myFormsetName;
        public string FormsetName
        {
            get
            {
                return myFormsetName;
            }
        }

        #region Constructor

        public SelectedFormsetInfo(string name)
        {
            myFormsetName = name;
        }

        #endregion Constructor
    }
}
