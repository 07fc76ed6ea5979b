using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Map.UI.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
   /// <summary>
   /// Interaction logic for ImportUpgradeUC.xaml
   /// </summary>
   ///
   public partial class ImportUpgradeUC : UserControl, IComponentConnector
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="ImportUpgradeUC" /> class.
      /// </summary>
      public ImportUpgradeUC()
      {
         // Creates its own view model and binds it as the data context.
         this.InitializeComponent();

         ImportUpgradeViewModel viewModel = new ImportUpgradeViewModel();
         this.DataContext = viewModel;
      }
   }
}
