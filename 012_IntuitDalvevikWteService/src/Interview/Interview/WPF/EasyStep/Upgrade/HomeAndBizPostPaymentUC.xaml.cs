/*
 * Gives each new control a fresh UpgradeViewModel as its DataContext, assigned before
 * InitializeComponent so it is already in place when the XAML elements are built.
 */
namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade
{
   using System.Windows;
   using System.Windows.Controls;

   /// <summary>
   /// Interaction logic for HomeAndBizPostPaymentUC.xaml
   /// </summary>
   public partial class HomeAndBizPostPaymentUC : UserControl
   {
      public HomeAndBizPostPaymentUC()
      {
         UpgradeViewModel viewModel = new UpgradeViewModel();
         
         DataContext = viewModel;
            
         InitializeComponent();
      }
   }
}
