/*
 * Code-behind for the import source picker: it creates an ImportSourceSelectionViewModel, with or
 * without a ViewExecutionContext, binds it as DataContext, and forwards Done clicks to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Intuit.Dalvevik.Wte.Service.EasyStep.Import;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.Logging;
using System.Diagnostics.CodeAnalysis;


namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import {
    /// <summary>
    /// Interaction logic for ImportSourceSelectionUC.xaml
    /// </summary>
    public partial class ImportSourceSelectionUC : UserControl
    {
        ImportSourceSelectionViewModel viewModel;

        public ImportSourceSelectionUC()
        {
            InitializeComponent();
            viewModel = new ImportSourceSelectionViewModel();
            DataContext = viewModel;
        }
        public ImportSourceSelectionUC(ViewExecutionContext env)
        {
            InitializeComponent();
            viewModel = new ImportSourceSelectionViewModel(env);
            DataContext = viewModel;
        }
        private void Done_Click(object sender, RoutedEventArgs e)
        {
            // Passes the list box selection unchanged. The view model casts it and warns when it
            // is null or not a SourceListItem.
            viewModel.DoneClicked(this.sourceListBox.SelectedItem);
        }
    }

    /// <summary>
    /// Name is the dictionary key used to look up the source ID. ScreenDisplayName starts as the
    /// same text and gets a year range appended for Quicken and QuickBooks.
    /// </summary>
    public class SourceListItem
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public string ScreenDisplayName { get; set; }
    }
}
