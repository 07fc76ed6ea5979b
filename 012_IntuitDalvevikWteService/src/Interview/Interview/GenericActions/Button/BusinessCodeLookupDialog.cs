/*
 * A modal WPF window built entirely in code: a prompt, one text box, and OK and Cancel buttons,
 * stacked in a panel that sizes the window. The caller shows it with ShowDialog, and reads
 * BusinessCode only after a true result. Pressing OK trims the typed text before storing it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Button
{
    /// <summary>
    /// Asks the user for the principal business code; BusinessCode holds it once OK is chosen and
    /// stays empty when the dialog is cancelled.
    /// </summary>
    public class BusinessCodeLookupDialog : Window
    {
        private readonly TextBox myCodeBox = new TextBox { Margin = new Thickness(0, 4, 0, 8) };

        public BusinessCodeLookupDialog()
        {
            Title = "Business Code Lookup";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Set before any button exists, so a window closed by Cancel, Escape or its close box
            // reports an empty string rather than null.
            BusinessCode = string.Empty;

            // IsDefault lets Enter run this handler as well as a click.
            System.Windows.Controls.Button ok = new System.Windows.Controls.Button { Content = "OK", IsDefault = true, MinWidth = 75 };
            // Setting DialogResult closes the window and makes ShowDialog return true. The trimmed
            // text is stored whatever its length or content, including empty.
            ok.Click += (sender, e) =>
            {
                BusinessCode = myCodeBox.Text.Trim();
                DialogResult = true;
            };
            // IsCancel lets this button or Escape close the window with a false result, and
            // BusinessCode keeps its empty value.
            System.Windows.Controls.Button cancel = new System.Windows.Controls.Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(6, 0, 0, 0) };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);

            StackPanel panel = new StackPanel { Margin = new Thickness(10), MinWidth = 280 };
            panel.Children.Add(new TextBlock { Text = "Enter the six-digit code that describes your business:" });
            panel.Children.Add(myCodeBox);
            panel.Children.Add(buttons);
            Content = panel;
        }

        public string BusinessCode { get; private set; }
    }
}
