/*
 * Gives each new control a fresh UpgradeViewModel as DataContext, set before InitializeComponent
 * so it is already in place when the XAML builds.
 */
namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade
{
   using System.Windows;
   using System.Windows.Controls;

   /// <summary>
   /// Interaction logic for SmallBizUpgradeUC.xaml
   /// </summary>
   public partial class SmallBizUpgradeUC : UserControl
   {
      public SmallBizUpgradeUC()
      {
         UpgradeViewModel viewModel = new UpgradeViewModel();
         
         DataContext = viewModel;
         
         InitializeComponent();
      }
   }
}
