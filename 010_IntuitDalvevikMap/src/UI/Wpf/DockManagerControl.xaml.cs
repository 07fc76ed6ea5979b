/*
 * Code-behind for a user control whose content comes from its XAML; the constructor only loads
 * that markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
	/// <summary>
	/// Interaction logic for DockManagerControl.xaml
	/// </summary>
	public partial class DockManagerControl : UserControl
	{
		public DockManagerControl()
		{
			InitializeComponent();
		}
	}
}
