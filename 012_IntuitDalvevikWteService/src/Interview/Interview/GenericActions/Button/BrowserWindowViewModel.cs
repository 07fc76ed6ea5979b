/*
 * Presents the entitlement edition title as AppTitle for a browser window to bind to, adding
 * nothing else to ViewModelBase.
 */
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using System.Windows;
using System.Windows.Controls;


namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Button
{
    class BrowserWindowViewModel : ViewModelBase
    {
        public string AppTitle { get { return EntitlementPresenter.EditionTitle; } }
        public BrowserWindowViewModel() : base() { }

    }
}
