/*
 * A tooltip used for validation messages. It switches between a default bordered view that shows
 * ToolTipCellInfo and a message view built by Show. Hide, the constructor and the ToolTipCellInfo
 * setter all rebuild the default view through SetDefaultToolTip.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace Intuit.Dalvevik.Map.UI.Editing
{
    public class FormatterToolTip : ToolTip
    {
        #region Private Members
        private string myToolTipCellInfo;
        #endregion
        #region Public Properties

        public String ToolTipCellInfo
        {
            get { return myToolTipCellInfo; }
            // Assigning new cell info rebuilds and closes the tooltip at once.
            set { myToolTipCellInfo = value; SetDefaultToolTip(); }
        }
        #endregion
        public FormatterToolTip()
        {
            //needs to be called to set the start position of the tooltip
            SetDefaultToolTip();
        }

        /// <summary>
        /// Hide the validation message tooltip.
        /// </summary>
        public void Hide()
        {
            SetDefaultToolTip();
        }
        /// <summary>
        /// Show the validation message tooltip.
        /// </summary>
        public void Show(string tip, int width)
        {
            // An empty message leaves the tooltip in whatever state it is already in.
            if (tip.Length == 0)
            {
                return;
            }
            Border b = new Border();
            b.BorderThickness = new Thickness(1.0);
            b.CornerRadius = new CornerRadius(3.0);
            b.Background = Brushes.Bisque;
            b.BorderBrush = Brushes.Black;
            b.Padding = new Thickness(5.0);
            TextBlock t = new TextBlock();
            t.TextWrapping = System.Windows.TextWrapping.Wrap;
            t.TextAlignment = System.Windows.TextAlignment.Left;
            t.Text = tip;
            b.Child = t;
            // Closing before setting the new content and then reopening makes the new message show
            // even if the tooltip was already open.
            IsOpen = false;
            // A width of zero or less keeps whatever Width the tooltip already has.
            if (width > 0)
            {
                Width = width;
            }
            BorderThickness = new Thickness(0.0);
            Background = Brushes.Transparent;
            Foreground = Brushes.Black;
            Placement = PlacementMode.Bottom;
            HasDropShadow = false;
            Content = b;
            this.Visibility = System.Windows.Visibility.Visible;
            IsOpen = true;
       }
        private void SetDefaultToolTip()
        {
            this.Visibility = System.Windows.Visibility.Hidden;

            Border b = new Border();
            b.BorderThickness = new Thickness(1.0);
            b.CornerRadius = new CornerRadius(3.0);
            b.Background = Brushes.Bisque;
            b.BorderBrush = Brushes.Black;
            b.Padding = new Thickness(5.0);
            TextBlock t = new TextBlock();
            t.TextWrapping = System.Windows.TextWrapping.Wrap;
            t.Text = ToolTipCellInfo;
            b.Child = t;
            // The default view is left closed; IsEnabled is turned off while its content is
            // swapped and back on at the end.
            IsOpen = false;
            IsEnabled = false;
            BorderThickness = new Thickness(0.0);
            Background = Brushes.Transparent;
            HasDropShadow = false;
            Foreground = Brushes.Black;

            Placement = PlacementMode.Bottom;
            Content = b;
            this.Visibility = System.Windows.Visibility.Visible;
            IsEnabled = true;
        } 
    }
}
