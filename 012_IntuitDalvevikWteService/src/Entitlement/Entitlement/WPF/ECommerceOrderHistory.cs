/*
 * A window, 900 by 700 and centred on its owner, that shows the order history page in a Windows
 * Forms browser control hosted inside WPF.
 */
using System.Windows;
using System.Windows.Forms.Integration;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.WPF
{
    /// <summary>
    /// The online store's order history page in a window.
    /// </summary>
    public class ECommerceOrderHistory : Window
    {
        public ECommerceOrderHistory()
        {
            ECommerceOrderHistoryViewModel viewModel = new ECommerceOrderHistoryViewModel();
            DataContext = viewModel;
            Title = "Order History";
            Width = 900;
            Height = 700;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The same view model serves as DataContext and as the source of the page's address.
            WindowsFormsHost host = new WindowsFormsHost { Child = new CefWinWebControl(viewModel.URI.AbsoluteUri) };
            Content = host;
            // The host is disposed when the window closes, which releases the embedded browser
            // control with it.
            Closed += (sender, e) => host.Dispose();
        }
    }
}
