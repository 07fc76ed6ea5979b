/*
 * Builds a small dialog window in code showing a landing table row's amount details: a title,
 * wrapped explanatory text and one description/amount line per item. All of these are bound to a
 * LandingTableAmountViewModel, and an OK button closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF
{
    /// <summary>
    /// The amount details of a landing table row: its title, its text and one line per amount
    /// (LandingTableAmountViewModel).
    /// </summary>
    public class LandingTableAmount : Window
    {
        public LandingTableAmount(Screens.TextBlock tb)
        {
            DataContext = new LandingTableAmountViewModel(tb);
            // The window sizes itself to its content and cannot be resized, so the width limit on
            // the text below sets how wide it grows.
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Centres on the application's main window when an application exists; without one the
            // window has no owner.
            Owner = Application.Current == null ? null : Application.Current.MainWindow;
            SetBinding(TitleProperty, new Binding("DialogTitle"));

            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            // Caps the text at 400 units so long text wraps rather than widening the window.
            TextBlock content = new TextBlock { TextWrapping = TextWrapping.Wrap, MaxWidth = 400 };
            content.SetBinding(TextBlock.TextProperty, new Binding("DialogContent"));
            panel.Children.Add(content);

            FrameworkElementFactory line = new FrameworkElementFactory(typeof(DockPanel));
            FrameworkElementFactory amount = new FrameworkElementFactory(typeof(TextBlock));
            // The amount is docked right and appended before the description, so the description
            // fills the rest and amounts line up at the right edge.
            amount.SetValue(DockPanel.DockProperty, Dock.Right);
            amount.SetBinding(TextBlock.TextProperty, new Binding("Amount"));
            FrameworkElementFactory description = new FrameworkElementFactory(typeof(TextBlock));
            description.SetBinding(TextBlock.TextProperty, new Binding("Description"));
            line.AppendChild(amount);
            line.AppendChild(description);
            ItemsControl amounts = new ItemsControl { ItemTemplate = new DataTemplate { VisualTree = line } };
            amounts.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("LandingAmountItems"));
            panel.Children.Add(amounts);

            // When the window is shown as a dialog, IsCancel lets this button or Esc close it, and
            // IsDefault makes Enter press it too.
            Button close = new Button { Content = "OK", IsCancel = true, IsDefault = true, MinWidth = 75, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            panel.Children.Add(close);
            Content = panel;
        }
    }
}
