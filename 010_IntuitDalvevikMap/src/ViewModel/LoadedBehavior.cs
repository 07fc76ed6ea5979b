/*
 * Attached ICommand property that runs its command, with a null parameter, whenever the element it
 * is set on raises Loaded.
 */
using System.Windows;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.ViewModel {
  /// <summary>
  /// Behavior that performs certain action when Visual is loaded.
  /// </summary>
  public class LoadedBehavior
  {

    #region Behavior property

    public static readonly DependencyProperty LoadedProperty =
        DependencyProperty.RegisterAttached("Loaded",
                                            typeof(ICommand),
                                            typeof(LoadedBehavior),
                                            new UIPropertyMetadata(OnLoadedChanged));

    /// <summary>
    /// Only a setter is provided; the handler reads the value straight from the dependency
    /// property.
    /// </summary>
    public static void SetLoaded( DependencyObject target, ICommand value )
    {
      target.SetValue( LoadedProperty, value );
    }

    #endregion

    #region Event handling methods

    private static void OnLoadedChanged( DependencyObject target, DependencyPropertyChangedEventArgs e )
    {
      var element = target as FrameworkElement;
      if( element == null )
        throw new System.InvalidOperationException( "This behavior can be attached to FrameworkElement item only." );
      // Subscribing happens only on a null-to-command change and unsubscribing only on
      // command-to-null, so replacing one command with another keeps a single handler.
      if ( e.NewValue != null && e.OldValue == null ) {
        element.Loaded += OnLoaded;
        return;
      }
      if ( e.NewValue == null && e.OldValue != null ) {
        element.Loaded -= OnLoaded;
      }
    }

    private static void OnLoaded( object sender, RoutedEventArgs e )
    {
      var command = (ICommand)( (UIElement)sender ).GetValue( LoadedProperty );
      // Loaded can fire again each time the element re-enters the tree, and the command runs every
      // time.
      command.Execute( null );
    }

    #endregion
  }
}
