/*
 * A WPF user control that runs its spinning storyboard only while visible: Loaded looks the
 * storyboard up among resources, and visibility changes start or pause it. It also exposes a
 * Duration dependency property defaulting to five seconds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Intuit.LORVIVIO.Common
{
    /// <summary>
    /// Interaction logic for CircularProgressBar.xaml
    /// </summary>
    public partial class CircularProgressBar : UserControl
    {
        #region initialization

        public CircularProgressBar()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(CircularProgressBar_Loaded);
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(CircularProgressBar_IsVisibleChanged);
        }

        private void CircularProgressBar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Visibility can change before Loaded runs, or the resource may be absent, leaving _sb
            // null; such changes are ignored.
            if (_sb == null)
                return;

            if ((bool)e.NewValue)
            {
                // Begin starts the animation from its beginning; Resume then continues it if an
                // earlier hide paused it.
                _sb.Begin();
                _sb.Resume();
            }
            else
            {
                _sb.Pause();
            }
        }

        private void CircularProgressBar_Loaded(object sender, RoutedEventArgs e)
        {
            // TryFindResource returns null rather than throwing when no "spinning" resource
            // exists.
            _sb = (Storyboard)this.TryFindResource("spinning");
        }

        #endregion initialization
        #region members
        // Using a DependencyProperty as the backing store for Duration.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(Duration), typeof(CircularProgressBar), new FrameworkPropertyMetadata(new Duration(TimeSpan.FromSeconds(5))));

        /// <summary>
        /// Null until Loaded finds it.
        /// </summary>
        private Storyboard _sb;
        #endregion members
        #region properties

        // Duration dependency property definition.
        public Duration Duration
        {
            // The Duration property accessors.
            get { return (Duration)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }
        #endregion properties
    }
}
