/*
 * A user control for entering an EIN that sets a new ImportEnterEINViewModel as its data context.
 * When loaded, it hands its ein element to the shared GlanceFieldMasker instance to mask, and
 * unmasks it when unloaded.
 */
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.GlanceScreenShare.GlanceScreenShare;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    /// <summary>
    /// Interaction logic for ImportEnterEIN.xaml
    /// </summary>
    public partial class ImportEnterEINUC : UserControl
    {
        /// <summary>
        /// Created in both constructors, so the load and unload handlers never see null. The same
        /// list feeds both masking and unmasking.
        /// </summary>
        List<UIElement> listOfElementsToMask;

        public ImportEnterEINUC()
        {
            ImportEnterEINViewModel einViewModel = new ImportEnterEINViewModel();
            InitializeComponent();
            this.DataContext = einViewModel;
            this.listOfElementsToMask = new List<UIElement>();

        }

        public ImportEnterEINUC(ViewExecutionContext env)
        {
            ImportEnterEINViewModel einViewModel = new ImportEnterEINViewModel();
            InitializeComponent();
            this.DataContext = einViewModel;
            this.listOfElementsToMask = new List<UIElement>();

        }

        /// <summary>
        /// Loaded comes after InitializeComponent has created the named ein element, so this.ein is
        /// set by the time it is added here.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            listOfElementsToMask.Add(this.ein);
            GlanceFieldMasker.Instance.MaskElements(listOfElementsToMask);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Passes the same list that was masked, so the elements masked on load are the ones
            // unmasked.
            GlanceFieldMasker.Instance.UnMaskElements(listOfElementsToMask);
        }
    }
}
