/*
 * Builds a diagnostics window around a DiagnosticsViewModel created from the tax return context
 * and binds it as DataContext. It seeds an empty record id and a generic error message, and closes
 * the window when the view model raises RequestCloseDiagnostics.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Intuit.Dalvevik.Wte.Service.Reporter.Reporter.WPF
{
    /// <summary>
    /// Interaction logic for DiagnosticsDialog.xaml
    /// </summary>
    public partial class DiagnosticsDialog : Window
    {
        public DiagnosticsViewModel diagnosticsViewModel { get; set; }

        /// <summary>
        /// C'tor.
        /// </summary>
        /// <param name="context">The tax return project context.</param>
        public DiagnosticsDialog(Intuit.Dalvevik.Wte.Service.TaxDataModel.PersistTaxReturnProjectContext context)
        {
            InitializeComponent();
            diagnosticsViewModel = new DiagnosticsViewModel(context);
            this.DataContext = diagnosticsViewModel; 
            diagnosticsViewModel.RecordId = String.Empty;
            diagnosticsViewModel.ErrorMessage = "An error occurred.";
            diagnosticsViewModel.RequestCloseDiagnostics += (sender, args) =>
            {
                this.Close();
            };
            // On single-processor machines the spinner switches to a simpler style if that
            // resource is found; when it is missing, the as-cast yields null and the default style
            // stays.
            if(Environment.ProcessorCount < 2)
            {
                var style = this.TryFindResource("simpleSpinnerControlStyle") as Style;
                if(style != null)
                {
                    this.SpinnerControl.Style = style;
                }
            }
        }

        private void OnTransitionAnimationCompleted(object sender, EventArgs e)
        {
        }
    }

}
