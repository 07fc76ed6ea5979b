/*
 * Builds a WPF user control from its XAML and binds it to a new view model, optionally passing an
 * execution context.
 */
namespace Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling
{
	using System.Windows;
	using System.Windows.Controls;
	using Intuit.Dalvevik.Map.ViewModel;

	/// <summary>
	/// Interaction logic for ElectronicFilingSuccessEarlyUC.xaml
	/// </summary>
	public partial class ElectronicFilingSuccessEarlyUC : UserControl
	{
		public ElectronicFilingSuccessEarlyUC()
		{
			this.InitializeComponent();

			this.DataContext = new ElectronicFilingSuccessEarlyViewModel();
		}

		/// <summary>
		/// Passes env only to the view model; the control keeps no reference to it.
		/// </summary>
		public ElectronicFilingSuccessEarlyUC(ViewExecutionContext env)
		{
			this.InitializeComponent();

			this.DataContext = new ElectronicFilingSuccessEarlyViewModel(env);
		}
	}
}
