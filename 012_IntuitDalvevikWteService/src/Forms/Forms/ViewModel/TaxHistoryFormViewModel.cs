/*
 * Wraps one tax history entry for display: the constructor keeps only its name, HistoryFormView
 * builds a form view on first read, and Release disposes whatever view is held.
 */
using System;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel
{
	public class TaxHistoryFormViewModel : ViewModelBase
	{
		private WPF.WpfFormView myHistoryFormView;
		private string myTaxHistoryFormAddress = string.Empty;

		public TaxHistoryFormViewModel(TaxHistoryData taxHistoryData)
		{
			Name = taxHistoryData.Name;
		}

		public void Release()
		{
			if (myHistoryFormView != null)
			{
				myHistoryFormView.Dispose();
			}
		}

		public string Name { get; internal set; }

		public bool HasName
		{
			get { return !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Name.Trim()); }
		}

		public WPF.WpfFormView HistoryFormView
		{
			get
			{
				// Built on first read, so no view exists until something asks for it; a view
				// assigned through the setter is returned as is.
				if (myHistoryFormView == null)
				{
					myHistoryFormView = new WPF.WpfFormView(TaxHistoryFormAddress, 0, 0, null, null, "");
					myHistoryFormView.ShowBottomBar = false;
				}
				return myHistoryFormView;
			}
			set
			{
				myHistoryFormView = value;
			}
		}

		protected string TaxHistoryFormAddress
		{
			get
			{
				// An empty result is not cached, so the lookup runs again on the next read.
				if (string.IsNullOrEmpty(myTaxHistoryFormAddress))
				{
					myTaxHistoryFormAddress = TaxForms.Instance.GetTaxHistoryForm();
				}
				return myTaxHistoryFormAddress;
			}
		}
	}
}
