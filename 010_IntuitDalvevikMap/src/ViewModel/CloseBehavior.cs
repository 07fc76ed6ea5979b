/*
 * Keeps an ICommand as an attached property and hooks the element's Unloaded event for as long as
 * a command is set. On unload the command is read back from the element and run with a null
 * parameter, if CanExecute allows it.
 */
using System.Windows;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.ViewModel
{
    /// <summary>
    /// Attached behaviour: runs a command once the element it is set on is closed, that is,
    /// unloaded from its window.
    /// </summary>
    public static class CloseBehavior
    {
        public static readonly DependencyProperty ClosedProperty = DependencyProperty.RegisterAttached(
            "Closed", typeof(ICommand), typeof(CloseBehavior), new PropertyMetadata(null, OnClosedChanged));

        public static ICommand GetClosed(DependencyObject element)
        {
            return (ICommand)element.GetValue(ClosedProperty);
        }

        public static void SetClosed(DependencyObject element, ICommand command)
        {
            element.SetValue(ClosedProperty, command);
        }

        private static void OnClosedChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement frameworkElement = element as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }

            // Unsubscribing first keeps a single subscription when the command is replaced, and
            // setting null leaves the handler off.
            frameworkElement.Unloaded -= OnUnloaded;
            if (e.NewValue != null)
            {
                frameworkElement.Unloaded += OnUnloaded;
            }
        }

        private static void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The handler is shared by all elements, so the command is looked up on the sender at
            // unload time, which also picks up the latest value.
            ICommand command = GetClosed((DependencyObject)sender);
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
