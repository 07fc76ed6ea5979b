using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// Provides progress bar feature that is suitable for eye candy background work.
    /// </summary>
    public partial class ProgressDialog : INotifyPropertyChanged
    {
        private string myStatusMessage;
        /// <summary>
        /// Used as the initial StatusMessage.
        /// </summary>
        public const string DefaultStatusMessage = "Processing...";
        private bool myCanCancel;

        /// <summary>
        /// Gets or sets the status message.
        /// </summary>
        /// <value>The status message.</value>
        public string StatusMessage
        {
            get { return this.myStatusMessage; }
            set
            {
                this.myStatusMessage = value;

                // Raise proper change notification.
                this.PropertyChanged(this, new PropertyChangedEventArgs("StatusMessage"));
            }
        }

        /// <summary>
        /// The empty handler lets btnCancel_Click raise this with no subscribers.
        /// </summary>
        public event EventHandler<EventArgs> ProgressCancelled = delegate { };

        /// <summary>
        /// Property change notification event handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        [Localizable(false)]
        public ProgressDialog()
        {
            this.InitializeComponent();

            // For perf reasons, we'll replace the animated background satin with a plain background - since it
            //  could be the same thing.
            if (System.Windows.Forms.Screen.PrimaryScreen.BitsPerPixel < 24 ||
                Environment.ProcessorCount < 2)
            {
                var targetBackground = this.FindName("TransitionBackground");
                if (targetBackground != default(System.Object))
                {
                    var grid = targetBackground as Grid;
                    if (grid != default(Grid))
                    {
                        grid.Background = new SolidColorBrush(Color.FromArgb(Convert.ToByte(102), 0, 0, 0));
                    }
                }
            }

            this.btnCancel.Click += this.btnCancel_Click;

            // The StatusMessage binding in the XAML resolves against this window.
            DataContext = this;
            this.StatusMessage = DefaultStatusMessage;

            // The Cancel button stays hidden until CanCancel is set true.
            this.cancelPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Set up our background and play transition animations.
        /// </summary>
        /// <param name="useAnimation">if set to <c>true</c> use animation for transition.</param>
        /// <param name="parentWindow"></param>
        public void LoadInterface(bool useAnimation, Window parentWindow)
        {
            if (useAnimation)
            {
                // The overlay is matched to the parent's bounds only when animating. Without
                // animation the size and position are left alone.
                this.Height = parentWindow.Height;
                this.Width = parentWindow.Width;
                this.Top = parentWindow.Top;
                this.Left = parentWindow.Left;

                LoadInterface(useAnimation);
            }
            else
            {
                this.TransitionBackground.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Set up our background and play transition animations.
        /// </summary>
        /// <param name="useAnimation">if set to <c>true</c> use animation for transition.</param>
        [Localizable(false)]
        public void LoadInterface(bool useAnimation)
        {
            if (useAnimation)
            {
                // Single-processor machines get no background even when animation is requested.
                if (Environment.ProcessorCount >= 2)
                {
                    this.TransitionBackground.Visibility = Visibility.Visible;

                    // TryFindResource returns null when the resource is absent, in which case no
                    // animation plays.
                    var ourStoryboard = (Storyboard)TryFindResource("TransitionBackgroundAnimation");
                    if (ourStoryboard != default(Storyboard))
                    {
                        ourStoryboard.Begin();
                    }
                }
                else
                {
                    this.TransitionBackground.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.TransitionBackground.Visibility = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// Clear interface contents.
        /// </summary>
        public void ClearInterface()
        {
            this.TransitionBackground.Visibility = Visibility.Collapsed;
            // Opacity returns to 1 only through OnTransitionAnimationCompleted.
            this.TransitionBackground.Opacity = 0.0;
            this.InvalidateVisual();
            this.UpdateLayout();
        }


        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ProgressDialog"/> can cancel.
        /// </summary>
        /// <value><c>true</c> if can cancel; otherwise, <c>false</c>.</value>
        public bool CanCancel
        {
            get { return this.myCanCancel; }
            set
            {
                this.myCanCancel = value;

                this.cancelPanel.Visibility = this.myCanCancel ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets the actual width of the progress content.
        /// </summary>
        public double ContentWidth
        {
            // This is 0 until layout has run.
            get { return this.ProgressContent.ActualWidth; }
            private set { }
        }

        /// <summary>
        /// Gets the actual height of the progress content.
        /// </summary>
        public double ContentHeight
        {
            get { return this.ProgressContent.ActualHeight; }
            private set { }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Subscribers are told before the button is disabled and the window closes.
            this.ProgressCancelled(sender, new EventArgs());

            // Disable the button once we've been clicked so it can't be clicked multiple times.
            this.btnCancel.IsEnabled = false;

            Close();
        }

        private void OnTransitionAnimationCompleted(object sender, EventArgs e)
        {
            this.TransitionBackground.Opacity = 1.0;
        }
    }
}
