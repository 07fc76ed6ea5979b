/*
 * Code-behind for the import summary list: it binds an ImportSummaryViewModel and masks the
 * Importable list box from screen sharing through GlanceFieldMasker. Deleting an entry works out
 * the row index from the clicked button and hands it to the view model. Unloading lifts the
 * masking and releases the view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Intuit.Dalvevik.Wte.Service.EasyStep.Import;
using Intuit.Dalvevik.Wte.Service.GlanceScreenShare.GlanceScreenShare;
using Intuit.Dalvevik.Map.ViewModel;
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Logging;
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import {
    public partial class ImportSummaryUC : UserControl
    {
        ImportSummaryViewModel vm;

        /// <summary>
        /// These elements are masked during screen sharing. They are unmasked while an item is
        /// deleted, then masked again, and unmasked when the control is unloaded.
        /// </summary>
        List<UIElement> listOfElementsToMask;
        public ImportSummaryUC()
        {
            InitializeComponent();
            vm = new ImportSummaryViewModel();
            this.DataContext = vm;
            listOfElementsToMask = new List<UIElement>();
            listOfElementsToMask.Add(this.Importable);
            GlanceFieldMasker.Instance.MaskElements(listOfElementsToMask);
        }
        public ImportSummaryUC(ViewExecutionContext env)
        {
            InitializeComponent();
            vm = new ImportSummaryViewModel(env);
            this.DataContext = vm;
            listOfElementsToMask = new List<UIElement>();
            listOfElementsToMask.Add(this.Importable);
            GlanceFieldMasker.Instance.MaskElements(listOfElementsToMask);
        }

        private void Delete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (listOfElementsToMask.Count > 0)
            {
                GlanceFieldMasker.Instance.UnMaskElements(listOfElementsToMask);
            }
            // Relies on the delete button sitting two template levels inside a ListBoxItem; a
            // different template makes a cast yield null. IndexFromContainer returns -1 when the
            // element is not a container of Importable.
            var clickedItem = ((sender as Button).TemplatedParent as FrameworkElement).TemplatedParent as ListBoxItem;
            var index = this.Importable.ItemContainerGenerator.IndexFromContainer(clickedItem);
            vm.RemoveSelectedItem(this, index); // fancy work to get the index anyway!
            if (listOfElementsToMask.Count > 0)
            {
                GlanceFieldMasker.Instance.MaskElements(listOfElementsToMask);
            }
        }

        /// <summary>
        /// Runs on unload: the masking applied in the constructor is lifted first, and the view
        /// model is released after it.
        /// </summary>
        internal void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (listOfElementsToMask.Count > 0)
            {
                GlanceFieldMasker.Instance.UnMaskElements(listOfElementsToMask);
            }
            vm.Release();
        }
    }
}
