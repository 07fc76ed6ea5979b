/*
 * A dialog that shows a topic tree bound to its own TopicListViewModel. Tree selection is copied
 * into the view model, and pressing Return or releasing the mouse on a TextBlock asks the view
 * model to go to that item. The window closes only when GotoSelectedItem reports success.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;
using Intuit.Dalvevik.Wte.Service.Outline.Outline.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Outline.Outline.WPF
{
  public partial class TopicListDialog : Window
  {
    public TopicListDialog()
    {
      InitializeComponent();
      ViewModel = new TopicListViewModel();
      DataContext = ViewModel;
    }

    private TopicListViewModel ViewModel { get; set; }

    public void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      // Stays null when nothing is selected.
      ViewModel.SelectedItem = (TopicTreeItem)treeView.SelectedItem;
    }

    private void treeView_KeyUp(object sender, KeyEventArgs e)
    {
      // Reacts on key up, not key down.
      if( e.Key == Key.Return )
      {
        GotoSelectedItemAndClose();
      }
    }

    private void GotoSelectedItemAndClose()
    {
      if (ViewModel.GotoSelectedItem())
      {
        Close();
      }
    }

    private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      GotoSelectedItemAndClose();
    }

  }
}
