/*
 * Hosts the remove-imported-data view and binds it to a RemoveImportedDataVM. The view model
 * receives this window so it can close it after deletions. The window's root element is masked
 * through GlanceFieldMasker on construction and unmasked on unload, with the same list used for
 * both calls.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.GlanceScreenShare.GlanceScreenShare;

namespace Intuit.Dalvevik.Wte.Service.Import.Import.WPF
{
    /// <summary>
    /// Interaction logic for RemoveImportedDataWindow.xaml
    /// </summary>
    public partial class RemoveImportedDataWindow : Window
    {
        private List<UIElement> listOfElementsToMask;

        public RemoveImportedDataWindow()
        {
            InitializeComponent();
            this.DataContext = new Intuit.Dalvevik.Wte.Service.Import.Import.ViewModel.RemoveImportedDataVM(this);
            listOfElementsToMask = new List<UIElement>();
            listOfElementsToMask.Add(RemoveImportedData_Window);
            GlanceFieldMasker.Instance.MaskElements(listOfElementsToMask);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            GlanceFieldMasker.Instance.UnMaskElements(listOfElementsToMask);
        }
    }
}
