/*
 * Attached property that makes a ListBoxItem become selected whenever it or any control inside it
 * receives keyboard focus, because GotFocus bubbles up to the item.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Map.ViewModel.DltHelperClass
{
   public class SelectOnChildFocus
   {
      public static readonly DependencyProperty IsEnabledProperty =
         DependencyProperty.RegisterAttached(
         "IsEnabled",
         typeof( bool ),
         typeof( SelectOnChildFocus ),
         new UIPropertyMetadata( false, OnIsEnabled));

      public static bool GetIsEnabled( DependencyObject obj )
      {
         return (bool)obj.GetValue( IsEnabledProperty );
      }

      public static void SetIsEnabled( DependencyObject obj, bool value )
      {
         obj.SetValue(IsEnabledProperty, value);
      }

      private static void OnIsEnabled( DependencyObject d, DependencyPropertyChangedEventArgs e )
      {
         // Only ListBoxItem targets work, and the handler is added on each change of the value,
         // whether to true or false.
         ListBoxItem lbi = (ListBoxItem)d;
         lbi.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler(OnGotFocus));
      }

      private static void OnGotFocus( object sender, EventArgs e )
      {
         ListBoxItem item = (ListBoxItem)sender;
         item.IsSelected = true;
      }
   }
}
