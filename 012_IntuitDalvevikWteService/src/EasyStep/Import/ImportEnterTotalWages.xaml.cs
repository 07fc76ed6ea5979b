/*
 * A user control for total wages that binds an ImportEnterTotalWagesViewModel as its data context.
 * It passes its ssn element to GlanceFieldMasker.Instance for masking on load and back for
 * unmasking on unload.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.GlanceScreenShare.GlanceScreenShare;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    /// <summary>
    /// Interaction logic for ImportEnterTotalWages.xaml
    /// </summary>
    public partial class ImportEnterTotalWages : UserControl
    {
        /// <summary>
        /// Filled only by Window_Loaded and never cleared, so unmasking reuses whatever was added
        /// there.
        /// </summary>
        List<UIElement> listOfElementsToMask;

        public ImportEnterTotalWages()
        {
            ImportEnterTotalWagesViewModel enterTotalWagesViewModel = new ImportEnterTotalWagesViewModel();
            InitializeComponent();
            this.DataContext = enterTotalWagesViewModel;
            this.listOfElementsToMask = new List<UIElement>();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // this.ssn exists only after InitializeComponent has run in the constructor.
            listOfElementsToMask.Add(this.ssn);
            GlanceFieldMasker.Instance.MaskElements(listOfElementsToMask);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            GlanceFieldMasker.Instance.UnMaskElements(listOfElementsToMask);
        }

    }
}
