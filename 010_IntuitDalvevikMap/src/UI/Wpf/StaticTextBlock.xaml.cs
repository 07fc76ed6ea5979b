/*
 * A user control that fits one line of text into its fixed Width when it loads. Oversized text is
 * shrunk, and shorter text can be followed by leader dots and an end element, each placed in its
 * own Viewbox. Callers assign LeaderDots and LeaderEnd, whose setters put the TextBlocks into
 * those viewboxes, before the control loads, because the fitting runs from the inner block's
 * Loaded event. On unload, DataContext is cleared on the control and its inner parts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Text;
using System.Linq;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// Interaction logic for StaticTextBlock.xaml
    /// </summary>
    public partial class StaticTextBlock : UserControl
    {
        private TextBlock myLeaderDots;
        private TextBlock myLeaderEnd;

        public StaticTextBlock()
        {
            InitializeComponent();
            // Fitting needs measured sizes, so it waits until the inner block has loaded.
            InnerTextBlock.Loaded += new RoutedEventHandler(textBlock_FitText);
            InnerTextBlock.Unloaded += InnerTextBlock_Unloaded;
        }

        void InnerTextBlock_Unloaded(object sender, RoutedEventArgs e)
        {
           
            if (InnerTextBlock != null)
            {
                // Removes any locally set DataContext so the parts stop referring to the view
                // model after unloading.
                InnerTextBlock.ClearValue(FrameworkElement.DataContextProperty);
            }
            if (InnerViewbox != null)
            {
                InnerViewbox.ClearValue(FrameworkElement.DataContextProperty);
            }
            this.ClearValue(FrameworkElement.DataContextProperty);
        }

        private void textBlock_FitText(object sender, RoutedEventArgs e)
        {
            double availableWidth = this.Width;
            
            double desiredWidth =  InnerTextBlock.DesiredSize.Width;
			
			if (desiredWidth > availableWidth) 
			{
                foreach (Inline run in InnerTextBlock.Inlines)
                {
                    Run textRun = run as Run;
                    if (textRun != null)
                    {
                        // Each run and the block itself are scaled by the same ratio, so available
                        // 200 and desired 250 turn 15pt into 12pt. Runs may carry their own font
                        // size, and scaling only the block would miss them.
                        textRun.FontSize = (1d * textRun.FontSize) * (1d * availableWidth / desiredWidth);
                    }
                }
                InnerTextBlock.FontSize = (1d * InnerTextBlock.FontSize) * (1d * availableWidth / desiredWidth);
			} 
			else 
			{
                if (LeaderDots != null)
                {
                    // The space for dots is whatever the text and the end element leave: 300
                    // available, 180 of text and a 20-wide end give 100.
                    double dotPlacementWidth = (LeaderEnd != null) ? availableWidth - desiredWidth - leaderEndViewbox.ActualWidth : availableWidth - desiredWidth;
                    // Only a lone Run is repeated, and the dots viewbox must already have a
                    // measured width.
                    if (dotPlacementWidth > 0 && leaderDotsViewbox.ActualWidth > 0 && LeaderDots.Inlines.Count == 1)
                    {
                        Run run = LeaderDots.Inlines.First() as Run;
                        if (run != null)
                        {
                            // The dot pattern is repeated as many times as its current width fits,
                            // so a 10-wide pattern in 100 repeats 10 times. The viewbox, sized to
                            // the full space below, then has to stretch the text only slightly.
                            int repeat = (int)(dotPlacementWidth / leaderDotsViewbox.ActualWidth);
                            if (repeat > 0)
                            {
                                StringBuilder sb = new StringBuilder();
                                while (repeat-- > 0)
                                {
                                    sb.Append(run.Text);
                                }
                                run.Text = sb.ToString();
                            }
                        }
                        leaderDotsViewbox.Width = dotPlacementWidth;
                        leaderDotsViewbox.Visibility = Visibility.Visible;
                    }

                    if (LeaderEnd != null)
                    {
                        leaderEndViewbox.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // With no leader dots, the text viewbox takes the whole available width.
                    this.InnerViewbox.Width = availableWidth;
                }
			}
        }

        public Viewbox InnerViewbox
        {
            get { return this.staticViewbox; }
        }

        public TextBlock InnerTextBlock
        {
            get { return this.staticBlock; }
        }

        public TextBlock LeaderDots
        {
            internal get { return myLeaderDots; }
            set
            {
                myLeaderDots = value;
                // The setter swaps the viewbox child at once, while the internal getter limits
                // reading it back to this assembly.
                leaderDotsViewbox.Child = myLeaderDots;
            }
        }

        internal Viewbox LeaderDotViewbox
        {
            get { return leaderDotsViewbox; }
        }

        public TextBlock LeaderEnd
        {
            internal get { return myLeaderEnd; }
            set
            {
                myLeaderEnd = value;
                leaderEndViewbox.Child = myLeaderEnd;
                if (myLeaderEnd != null)
                {
                     myLeaderEnd.VerticalAlignment = VerticalAlignment.Bottom;
                }
            }
        }

        internal Viewbox LeaderEndViewbox
        {
            get { return leaderEndViewbox; }
        }
    }
}
