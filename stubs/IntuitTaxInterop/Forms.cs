// Stand-in for the native engine's forms (IntuitTaxInterop.Forms, IntuitTaxInterop.TaxData), a host that can't be had: no form is ever asked to be shown and no value has a recorded source.
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.Forms;

namespace IntuitTaxInterop
{
    public class Forms : IForms
    {
        private static Forms sInstance;

        public static IForms Instance()
        {
            return sInstance ?? (sInstance = new Forms());
        }

        public event EventHandler<FormsDisplayEventArgs> DisplayForm = delegate { };
        public event EventHandler<EventArgs> CloseAllOpenedForms = delegate { };
        public event EventHandler<EventArgs> RefreshFormErrors = delegate { };
        public event EventHandler<ItemizationDisplayEventArgs> DisplayItemization = delegate { };
        public event EventHandler<EventArgs> DebugMenuPromptUser = delegate { };

        public TaxHistoryData TaxHistory { get; set; }

        public string GetStateTaxSummaryForm()
        {
            return string.Empty;
        }

        public string GetTaxHistoryForm()
        {
            return string.Empty;
        }

        public string GetFormId(string formCopyAddress)
        {
            return string.Empty;
        }

        public bool EnableDebugMenuFillAll(string formAddress)
        {
            return false;
        }

        public void DebugMenuFillAllFields(bool printCheckboxFlag, string formAddress)
        {
        }
    }

    public class TaxData : ITaxDataService
    {
        private static TaxData sInstance;

        public static ITaxDataService Instance()
        {
            return sInstance ?? (sInstance = new TaxData());
        }

        public ICollection<TaxDataItem> TaxDataSourceList
        {
            get { return new List<TaxDataItem>(); }
        }

        public TaxDataItem GetDataSourceInfo(string formName, string fieldName, string copyNum, string elementindex, bool isMultipleCopyForm, bool isHeaderRequest)
        {
            return null;
        }

        public void GoToInterview(TaxDataItem taxDataEntry)
        {
        }
    }
}
