/*
 * Keeps one search results window per process, created lazily under a lock, owned by the main
 * window and placed relative to it. It hides on a CloseSearchResults command or when a visible
 * window sees a switch to Setup mode. On tax return closure it drops its command subscriptions,
 * closes and clears the singleton, so the next Instance access builds a new one.
 */
using System;
using System.Windows;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Service.GlobalSearch.GlobalSearch.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.UseCase;
using Commands = Intuit.Dalvevik.Wte.UseCase.Commands;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.GlobalSearch.GlobalSearch.WPF
{
    /// <summary>
    /// Interaction logic for GlobalSearchWindow.xaml
    /// </summary>
    public partial class GlobalSearchWindow : Window
    {
        /// <summary>
        /// Guards lazy creation so concurrent first calls build only one window.
        /// </summary>
        private static object myLockObject = new object();
        private static GlobalSearchWindow _instance = null;

        public static GlobalSearchWindow Instance
        {
            get
            {
                lock (myLockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new GlobalSearchWindow();
                        // Owned by the main window, so it stays above that window and closes with
                        // it.
                        _instance.Owner = Application.Current.MainWindow;
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Hiding rather than closing keeps the singleton usable for the next search.
        /// </summary>
        object OnCloseSearchResults(object sender, EventArgs args)
        {
            Hide();
            return null;
        }


        public void SetSearchViewModelContext(SearchViewModel searchVM)
        {
            this.DataContext = searchVM;
        }
        private GlobalSearchWindow()
        {
            InitializeComponent();
            Top = Application.Current.MainWindow.Top + 159;
            // Right-aligns the window 9 pixels in from the main window's width and 159 pixels
            // below its top; for a width of 1200 and a control 400 wide, Left is 791.
            Left = Application.Current.MainWindow.ActualWidth - ucGlobalSerarch.Width - 9;
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.CloseSearchResults, OnCloseSearchResults);
            UseCaseMeditor.CommandMediator.Subscribe(Commands.TaxReturnClosed, CloseTaxReturnHandler);
            UseCaseMeditor.CommandMediator.Subscribe(Commands.SwitchActiveMode, SwitchModeHandler);
        }

        object CloseTaxReturnHandler(object sender, EventArgs args)
        {
            UseCaseMeditor.CommandMediator.Unsubscribe(Commands.TaxReturnClosed, CloseTaxReturnHandler);
            ServiceMediator.CommandMediator.Unsubscribe(ServiceCommands.CloseSearchResults, OnCloseSearchResults);
            UseCaseMeditor.CommandMediator.Unsubscribe(Commands.SwitchActiveMode, SwitchModeHandler);
            Close();

            // A closed WPF window cannot be shown again, so clearing the field makes the next
            // Instance call create a new one.
            _instance = null;
            return null;
        }

        object SwitchModeHandler(object sender, EventArgs args)
        {
            // Close the search window on mode change
            if (!IsVisible)
            {
                return null;
            }

            var data = args as SwitchActiveModeEventArgs;
            if (data == null)
            {
                return null;
            }

            // Only a switch to Setup hides the window; other modes leave it open.
            if (data.NewMode == SwitchActiveModeEventArgs.Mode.Setup)
            {
                Hide();
            }

            return null;
        }

    }
}
