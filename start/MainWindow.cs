/*
 * The constructor builds the whole visual tree. A root grid stacks the overlay over a dock panel,
 * and that panel holds the tab bar above a grid in which the interview and the form view share one
 * cell; the interview or the form mode is chosen only by setting Visibility. The constructor then
 * subscribes handlers for mode switches, forms, overlays, help, feedback, upgrades and progress on
 * the service and use-case mediators, and for the TaxForms and FormsService events. It resolves
 * the interview and keyword search presenters and IOutline from Ioc, so the window can only be
 * made after Bootstrap has registered them. ProgressManager is initialised here and terminated
 * when the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms.Integration;
using Intuit.Dalvevik.Map.Events;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel;
using Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.WPF;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.Outline.Outline.WPF;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.Forms.Forms;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Help.Help.Model;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF;
using Intuit.Dalvevik.Wte.Service.OII;
using Intuit.Dalvevik.Wte.Service.Overlay;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Service.Reporter.Reporter.WPF;
using Intuit.Dalvevik.Wte.UseCase;

namespace Intuit.Dalvevik.Start
{
    /// <summary>
    /// The main window: hosts the product's views, tells the parts when its layout changes and
    /// shows the progress the parts report.
    /// </summary>
    public class MainWindow : Window
    {
        private readonly DockPanel myLayout = new DockPanel();

        /// <summary>
        /// Shows the content of ShowAppOverlay / ShowOIIWindow over the views, until hidden.
        /// </summary>
        private readonly ContentControl myOverlay = new ContentControl { Visibility = Visibility.Collapsed };

        /// <summary>
        /// The forms mode: the form the engine or the user asked for.
        /// </summary>
        private readonly ContentControl myForm = new ContentControl { Visibility = Visibility.Collapsed };

        /// <summary>
        /// Visible only in interview mode; SwitchTo hides it while a form is shown.
        /// </summary>
        private readonly MainTabBar myTabBar = new MainTabBar();

        /// <summary>
        /// The interview mode: the search box and the interview's screens.
        /// </summary>
        private readonly DockPanel myInterview = new DockPanel();

        public MainWindow()
        {
            Title = "Intuit";
            Width = 1024;
            Height = 768;
            // The dock is set before the child is added; the last child added to myLayout (the
            // modes grid) fills the remaining space, because LastChildFill defaults to true.
            DockPanel.SetDock(myTabBar, Dock.Top);
            myLayout.Children.Add(myTabBar);
            SearchUC search = new SearchUC();
            DockPanel.SetDock(search, Dock.Top);
            myInterview.Children.Add(search);
            // The interview view is a Windows Forms control, so it needs a WindowsFormsHost; as
            // the last child of myInterview it fills the space below the search box.
            myInterview.Children.Add(new WindowsFormsHost { Child = new InterviewView(Ioc.Resolve<InterviewPresenter>(), Ioc.Resolve<KeywordSearchPresenter>(), new TabPresenter(Ioc.Resolve<IOutline>())) });
            // The interview and the form share one grid cell, and their Visibility decides which
            // one shows.
            Grid modes = new Grid();
            modes.Children.Add(myInterview);
            modes.Children.Add(myForm);
            myLayout.Children.Add(modes);
            Grid root = new Grid();
            root.Children.Add(myLayout);
            // Added after myLayout, so the overlay is drawn on top of the views and covers them
            // when it is visible.
            root.Children.Add(myOverlay);
            Content = root;
            // Every size change raises a layout-changed event with new, empty WindowSizeEventArgs.
            SizeChanged += (sender, e) => MainWindowResizeEvent.Instance.RaiseLayoutChanged(new WindowSizeEventArgs());
            // Progress events from both mediators go to the same handler, so they drive one
            // progress dialog.
            ServiceMediator.EventMediator.Subscribe(ServiceEvents.Progress, OnProgress);
            UseCaseMeditor.EventMediator.Subscribe(UseCaseEvents.Progress, OnProgress);
            UseCaseMeditor.CommandMediator.Subscribe(Commands.Feedback, OnFeedback);
            UseCaseMeditor.CommandMediator.Subscribe(Commands.ExitApplication, (sender, args) => { Close(); return null; });
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.ShowAppOverlay, OnShowOverlay);
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.ShowOIIWindow, OnShowOverlay);
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.HideAppOverlay, OnHideOverlay);
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.HideOIIWindow, OnHideOverlay);
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.OIISignIn, OnOIISignIn);
            // The args are cast directly, so anything other than UpgradeEventArgs throws
            // InvalidCastException.
            UseCaseMeditor.CommandMediator.Subscribe(Commands.UpgradeToHigherSku, (sender, args) => Wte.Service.Entitlement.EntitlementPresenter.PurchaseUpgrade(((UpgradeEventArgs)args).TargetEdition));
            ServiceMediator.EventMediator.Subscribe(DisplayHelp.DisplayHelpNotification, OnDisplayHelp);
            // The chart is modal and owned by this window, and its ShowDialog result becomes the
            // command's result.
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.UpgradeComparisonChart, (sender, args) => new UpgradeComparisonChart(new UpgradeComparisonChartViewModel(), false) { Owner = this }.ShowDialog());
            UseCaseMeditor.CommandMediator.Subscribe(Commands.SwitchActiveMode, (sender, args) => { SwitchTo(((SwitchActiveModeEventArgs)args).NewMode); return null; });
            // SwitchToInterview arrives as an event on both mediators and always selects interview
            // mode.
            UseCaseMeditor.EventMediator.Subscribe(Commands.SwitchToInterview, (sender, args) => SwitchTo(SwitchActiveModeEventArgs.Mode.Interview));
            ServiceMediator.EventMediator.Subscribe(Commands.SwitchToInterview, (sender, args) => SwitchTo(SwitchActiveModeEventArgs.Mode.Interview));
            // The as cast turns other args into null, which ShowForm ignores.
            UseCaseMeditor.EventMediator.Subscribe(Commands.ShowFormAsync, (sender, args) => ShowForm(args as FormsDisplayEventArgs));
            // A new TaxForms replaces the shared instance, and the handlers below are attached to
            // that new one.
            TaxForms.Instance = new TaxForms();
            TaxForms.Instance.DisplayForm += (sender, e) => ShowForm(e);
            // Clearing the form content does not switch the mode, so forms mode stays visible but
            // empty.
            TaxForms.Instance.CloseAllOpenedForms += (sender, e) => myForm.Content = null;
            TaxForms.Instance.DisplayItemization += (sender, e) => new ItemizationView(null, e).ShowDialog();
            // This window has no form error list and no debug menu.
            TaxForms.Instance.RefreshFormErrors += delegate { };
            TaxForms.Instance.DebugMenuPromptUser += delegate { };
            FormsService.Instance.CloseFormView += (sender, e) => myForm.Content = null;
            // Initialised once per window and terminated on Closed, matching the window's
            // lifetime.
            ProgressManager.Instance.InitProgress();
            Closed += (sender, e) => ProgressManager.Instance.TerminateProgress();
        }

        /// <summary>
        /// The forms mode shows the form in place of the interview; Exit closes the window.
        /// </summary>
        private void SwitchTo(SwitchActiveModeEventArgs.Mode mode)
        {
            // Exit closes the window and leaves the visibility unchanged.
            if (mode == SwitchActiveModeEventArgs.Mode.Exit)
            {
                Close();
                return;
            }

            // Any mode other than FORMS, Interview included, hides the form and shows the tab bar
            // and the interview.
            bool forms = mode == SwitchActiveModeEventArgs.Mode.FORMS;
            myForm.Visibility = forms ? Visibility.Visible : Visibility.Collapsed;
            myTabBar.Visibility = forms ? Visibility.Collapsed : Visibility.Visible;
            // The interview follows the tab bar, so exactly one of the form and the interview is
            // visible.
            myInterview.Visibility = myTabBar.Visibility;
        }

        private void ShowForm(FormsDisplayEventArgs form)
        {
            if (form != null)
            {
                // A template address (Open Any Form) makes the engine add a copy of the form to the return.
                string address = form.FormAddress ?? form.FormCopyAddress ?? form.FormTemplateAddress;
                // The new viewer replaces whatever form was shown before, and forms mode then
                // makes it visible.
                myForm.Content = FormsService.Instance.GetFormViewer(address, form.FieldIndex, form.ElementIndex, 1.0, false, true);
                SwitchTo(SwitchActiveModeEventArgs.Mode.FORMS);
            }
        }

        private object OnShowOverlay(object sender, EventArgs args)
        {
            // Args of another type leave the overlay unchanged; the command returns null either
            // way.
            ShowAppOverlayEventArgs overlay = args as ShowAppOverlayEventArgs;
            if (overlay != null)
            {
                myOverlay.Content = overlay.OverlayContent;
                myOverlay.Visibility = Visibility.Visible;
            }

            return null;
        }

        private object OnHideOverlay(object sender, EventArgs args)
        {
            // Serves both hide commands; calling it while the overlay is already hidden changes
            // nothing.
            myOverlay.Visibility = Visibility.Collapsed;
            myOverlay.Content = null;
            return null;
        }

        /// <summary>
        /// The user signed in on the overlay that a purchase opened first: the purchase goes on (the
        /// other workflows go on from the overlay itself).
        /// </summary>
        private object OnOIISignIn(object sender, EventArgs args)
        {
            OIIUC view = sender as OIIUC;
            // Without OIIEventArgs there is no workflow, so the check below fails and null is
            // returned.
            string workflow = args is OIIEventArgs ? ((OIIEventArgs)args).Workflow : null;
            if (workflow == "Purchase" && view != null && view.commerceItemsList != null)
            {
                // The purchase dialog's result becomes the command's result.
                return Wte.Service.Entitlement.EntitlementPresenter.InvokePurchaseDialog(view.commerceItemsList);
            }
            return null;
        }

        /// <summary>
        /// Shows the help that a screen, form or link asks for: the help files' document of the screen.
        /// </summary>
        private void OnDisplayHelp(object sender, EventArgs args)
        {
            DisplayHelpEventArgs help = args as DisplayHelpEventArgs;
            // A request with no ScreenId shows nothing.
            if (help != null && help.ScreenId != null)
            {
                FlowDocument document = new HelpModel(help.Type, help.ScreenId).Document;
                // Each request opens a new non-modal window owned by this one, titled with the
                // screen id.
                new Window { Owner = this, Title = help.ScreenId, Width = 480, Height = 600, Content = new FlowDocumentScrollViewer { Document = document } }.Show();
            }
        }

        /// <summary>
        /// Shows the feedback dialog over this window.
        /// </summary>
        private object OnFeedback(object sender, EventArgs args)
        {
            FeedbackEventArgs feedback = args as FeedbackEventArgs;
            if (feedback == null)
            {
                return null;
            }

            // The dialog's ShowDialog result is returned as the command's result.
            return new FeedbackView(feedback.StartContext, feedback.HelpContext) { Owner = this }.ShowDialog();
        }

        /// <summary>
        /// A progress event starts the progress dialog, moves it on, or ends it when complete.
        /// </summary>
        private void OnProgress(object sender, EventArgs args)
        {
            ProgressEventArgs progress = args as ProgressEventArgs;
            if (progress == null)
            {
                return;
            }

            // Complete always ends the progress; otherwise an open dialog is updated and a new one
            // is started. For example, three events with Complete false, false and true give
            // StartProgress, then SetProgress, then EndProgress.
            if (progress.Complete)
            {
                ProgressManager.Instance.EndProgress();
            }
            else if (ProgressManager.Instance.ShowingProgress)
            {
                ProgressManager.Instance.SetProgress(progress);
            }
            else
            {
                ProgressManager.Instance.StartProgress(progress);
            }
        }
    }
}
