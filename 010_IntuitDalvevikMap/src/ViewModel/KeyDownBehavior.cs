/*
 * Lets XAML bind one command to the Enter key and another to the Delete key on any UIElement.
 * Setting either attached property from null to a command hooks a PreviewKeyDown handler, and
 * clearing it back to null unhooks it. The handler looks up the current command each time a key
 * arrives, so swapping one command for another needs no rewiring.
 */
using System.Windows;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.ViewModel {
  /// <summary>
  /// Behavior that performs certain action when key Enter is pressed.
  /// </summary>
  public class KeyDownBehavior
  {
    #region Command Properties

    public static readonly DependencyProperty EnterCommandProperty =
        DependencyProperty.RegisterAttached("EnterCommand",
                                            typeof(ICommand),
                                            typeof(KeyDownBehavior),
                                            new UIPropertyMetadata(EnterKeyEventChanged));
    public static readonly DependencyProperty DeleteCommandProperty = DependencyProperty.RegisterAttached("DeleteCommand", typeof(ICommand), typeof(KeyDownBehavior),
        new UIPropertyMetadata(DeleteKeyEventChanged));

    #endregion

    #region Properties

    public static ICommand GetEnterCommand( DependencyObject obj )
    {
      return (ICommand)obj.GetValue( EnterCommandProperty );
    }

    public static void SetEnterCommand( DependencyObject obj, ICommand value )
    {
      obj.SetValue( EnterCommandProperty, value );
    }

    private static void EnterKeyEventChanged( DependencyObject obj,
                                         DependencyPropertyChangedEventArgs e )
    {
      var item = obj as UIElement;
      if( item == null )
        throw new System.InvalidOperationException( "This behavior can be attached to FrameworkElement item only." );
      // A change between two non-null commands falls through both checks and leaves the single
      // subscription in place.
      if ( e.NewValue != null && e.OldValue == null ) {
        item.PreviewKeyDown += OnEnterKeyDown;
        return;
      }
      if ( e.NewValue == null && e.OldValue != null ) {
        item.PreviewKeyDown -= OnEnterKeyDown;
      }
    }

    
    /// <summary>
    /// Mirrors EnterKeyEventChanged for the Delete handler, with the same null-to-command and
    /// command-to-null rules.
    /// </summary>
    private static void DeleteKeyEventChanged( DependencyObject obj,
                                    DependencyPropertyChangedEventArgs e) {
      var item = obj as UIElement;
      if (item == null)
        throw new System.InvalidOperationException("This behavior can be attached to FrameworkElement item only.");
      if (e.NewValue != null && e.OldValue == null) {
        item.PreviewKeyDown += OnDeleteKeyDown;
        return;
      }
      if (e.NewValue == null && e.OldValue != null) {
        item.PreviewKeyDown -= OnDeleteKeyDown;
      }
    }
    
    public static ICommand GetDeleteCommand(DependencyObject obj) {
      return (ICommand)obj.GetValue(DeleteCommandProperty);
    }

    public static void SetDeleteCommand(DependencyObject obj, ICommand value) {
      obj.SetValue(DeleteCommandProperty, value);
    }

    #endregion

    #region Event handling methods

    /// <summary>
    /// Because PreviewKeyDown tunnels from the root down, a command set on a container also fires
    /// for keys pressed in any of its descendants; sender is the element holding the property.
    /// </summary>
    private static void OnEnterKeyDown( object sender, KeyEventArgs e )
    {
      var item = sender as UIElement;
      if (item == null) {
        return;
      }
      if (e.Key != Key.Return) {
        return;
      }
      var command = GetEnterCommand(item);
      if( command != null ) {
        // The command always receives a null parameter.
        command.Execute( null );
      }
      // Marking the event handled stops the Enter key from reaching the focused control's own
      // KeyDown handling.
      e.Handled = true;
    }


    /// <summary>
    /// Same flow as OnEnterKeyDown, but for the Delete key and the command in DeleteCommand.
    /// </summary>
    private static void OnDeleteKeyDown(object sender, KeyEventArgs e) {
      var item = sender as UIElement;
      if (item == null) {
        return;
      }
      if (e.Key != Key.Delete) {
        return;
      }
      var command = GetDeleteCommand(item);
      if (command != null) {
        command.Execute(null);
      }
      e.Handled = true;
    }
    #endregion
  }
}
