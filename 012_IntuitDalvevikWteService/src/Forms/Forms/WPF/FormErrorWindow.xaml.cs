/*
 * Window showing form errors through a view model built from the given tax forms; it closes itself
 * when the view model raises RequestClose.
 */
namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF
{
    using Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel;
    using System;
    using System.Windows;

    /// <summary>
    /// Interaction logic for FormErrorWindow.xaml
    /// </summary>
    public partial class FormErrorWindow : Window
    {
        #region Constructor(s)

        public FormErrorWindow(TaxForms taxForms)
        {
            InitializeComponent();

            ViewModel = new FormErrorViewModel(taxForms);
            this.DataContext = ViewModel;
            // The view model decides when to close; the window has no close logic apart from this
            // subscription.
            ViewModel.RequestClose += delegate(Object a, EventArgs b) { Close(); };            
        }

        #endregion

        #region Public methods

        public FormErrorViewModel ViewModel { get; set; }

        #endregion
    }
}
