/*
 * Hosts the activation feedback window; the constructor that takes a view model makes it the data
 * context and closes the window whenever that view model raises RequestClose.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.Reporter;

#nullable enable
namespace Intuit.Dalvevik.Wte.Service.Activation
{
	/// <summary>
	/// Interaction logic for OIIActivationFeedback.xaml
	/// </summary>
	public partial class OIIActivationFeedback : Window
	{
		public OIIActivationFeedback()
		{
			this.InitializeComponent();
		}

		public OIIActivationFeedbackViewModel ViewModel { get; private set; }

		/// <summary>
		/// Chains to the parameterless constructor, so InitializeComponent runs before the data
		/// context is set.
		/// </summary>
		public OIIActivationFeedback(OIIActivationFeedbackViewModel vm)
			: this()
		{
			DataContext = vm;
			vm.RequestClose += ((object a, System.EventArgs b) => { Close(); });
			this.ViewModel = vm;
		}
	}
}
