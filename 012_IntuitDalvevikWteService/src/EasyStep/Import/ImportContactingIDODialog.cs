using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
	/// <summary>
	///     Interaction logic for ImportContactingIDODialog.
	/// </summary>
	public partial class ImportContactingIDODialog : System.Windows.Window
	{
		public ImportContactingIDODialog()
		{
			// Builds the window from its XAML label; no other setup happens.
			InitializeComponent();
		}
	}
}
