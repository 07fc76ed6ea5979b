/*
 * Gives each new control its own UpgradeViewModel as DataContext, set before InitializeComponent
 * so it is already in place when the XAML elements are built.
 */
namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade
{
   using System.Windows;
   using System.Windows.Controls;

   /// <summary>
   /// Interaction logic for FormsUpgradeUC.xaml
   /// </summary>
   public partial class FormsUpgradeUC : UserControl
   {
      public FormsUpgradeUC()
      {
         UpgradeViewModel viewModel = new UpgradeViewModel();
         
         DataContext = viewModel;
         
         InitializeComponent();
      }
   }
}
