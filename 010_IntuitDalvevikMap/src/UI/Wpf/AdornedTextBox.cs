using System.Windows.Controls;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// A text box with an adornment button docked at its right.
    /// </summary>
    public class AdornedTextBox : DockPanel
    {
        public AdornedTextBox()
        {
            AdornmentButton = new Button();
            InternalTextBox = new TextBox();
            SetDock(AdornmentButton, Dock.Right);
            Children.Add(AdornmentButton);
            Children.Add(InternalTextBox);
        }

        public TextBox InternalTextBox { get; private set; }

        public Button AdornmentButton { get; private set; }
    }
}
