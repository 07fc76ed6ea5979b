/*
 * A WPF user control that gives each instance its own new UpgradeViewModel as data context and
 * then builds its XAML-defined content, so the markup's bindings read from that model.
 */
using System.Resources;
using System.Runtime.CompilerServices;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade;
using System.Windows;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade;
using System.Windows.Controls;
using System.Windows.Controls;
using System.Windows;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Automation;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade 
{
  /// <summary>
  /// AdditionalFormsUpgradeUC.xaml is the code-behind for a user control that displays the "Additional Forms"
  /// information for an upgrade.
  /// </summary>
  public partial class AdditionalFormsUpgradeUC : UserControl
  {
    #region Development Enablement (Begin)

#pragma warning disable 1591

    /// <summary>
    /// Parameterless, so the control can be created directly from XAML; no model is passed in or
    /// shared between instances.
    /// </summary>
    public AdditionalFormsUpgradeUC()
    {
      UpgradeViewModel model = new UpgradeViewModel();
      // The data context is set before InitializeComponent, so bindings in the markup find the
      // model as soon as its elements are built.
      this.DataContext = model;
      // Loads the compiled XAML; without this call the control would have no visible content.
      InitializeComponent();
    }

#pragma warning restore 1591

    #endregion Development Enablement (End)
  }

}
