/*
 * Warning window that reuses the error view model over the given tax forms and closes itself when
 * that view model raises RequestClose.
 */
namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF
{
    using Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel;
    using System;
    using System.Windows;

    /// <summary>
    /// Interaction logic for FormWarningWindow.xaml
    /// </summary>
    public partial class FormWarningWindow : Window
    {
        #region Constructor(s)

        public FormWarningWindow(TaxForms taxForms)
        {
            InitializeComponent();
            // Uses the same view model type as FormErrorWindow, so both windows expose the same
            // properties to their bindings.
            ViewModel = new FormErrorViewModel(taxForms);
            this.DataContext = ViewModel;
            ViewModel.RequestClose += delegate(Object a, EventArgs b) { Close(); };
        }

        #endregion

        #region Public methods

        public FormErrorViewModel ViewModel { get; set; }

        #endregion
    }
}
