using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Map.ViewModel
{
  /// <summary>
  /// Behavior that scrolls selected element into view.
  /// </summary>
  public class ListBoxItemBehavior
  {
    /// <summary>
    /// Attached bool for a ListBoxItem. While it is true, the item scrolls itself into view
    /// whenever it becomes selected.
    /// </summary>
    public static readonly DependencyProperty BringIntoViewWhenSelectedProperty =
        DependencyProperty.RegisterAttached("BringIntoViewWhenSelected",
                                                            typeof(bool),
                                                            typeof(ListBoxItemBehavior),
                                                            new UIPropertyMetadata(false, OnBringIntoViewWhenSelectedChanged));

    public static bool GetBringIntoViewWhenSelected(DependencyObject obj)
    {
      return (bool)obj.GetValue( BringIntoViewWhenSelectedProperty );
    }

    public static void SetBringIntoViewWhenSelected(DependencyObject obj, bool value)
    {
      obj.SetValue( BringIntoViewWhenSelectedProperty, value );
    }

    static void OnBringIntoViewWhenSelectedChanged( DependencyObject depOBj, DependencyPropertyChangedEventArgs e )
    {
      // Elements other than ListBoxItem are silently ignored, unlike the other behaviors, which
      // throw.
      var item = depOBj as ListBoxItem;
      if( item == null )
        return;
      if( !( e.NewValue is bool ) )
        return;
      // Setting false removes the handler, so toggling the value does not stack subscriptions.
      if( (bool)e.NewValue )
        item.Selected += OnListBoxItemSelected;
      else
        item.Selected -= OnListBoxItemSelected;
    }

    static void OnListBoxItemSelected( object sender, RoutedEventArgs e )
    {
      // Only react to the Selected event raised by the ListBoxItem 
      // whose IsSelected property was modified.  Ignore all ancestors
      // who are merely reporting that a descendant's Selected fired. 
      if( !ReferenceEquals( sender, e.OriginalSource ) )
        return;
      var item = e.OriginalSource as ListBoxItem;
      if( item != null )
        item.BringIntoView();
    }
  }
}
