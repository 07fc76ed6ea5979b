/*
 * Runs the "spinning" storyboard resource while the control is visible: it is looked up once the
 * control has loaded, paused whenever the control hides, and restarted from the beginning when it
 * shows again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Intuit.LORVIVIO.Common.View
{
  public partial class CircularProgressBar : UserControl
  {
    /// <summary>
    /// Defaults to five seconds.
    /// </summary>
    public static readonly DependencyProperty DurationProperty =
      DependencyProperty.Register("Duration",typeof(Duration),typeof(CircularProgressBar),new FrameworkPropertyMetadata((Duration)TimeSpan.FromSeconds(5)));

    private Storyboard _sb;

      public CircularProgressBar()
          {
          InitializeComponent();
          Loaded += CircularProgressBarLoaded;
          IsVisibleChanged += CircularProgressBarIsVisibleChanged;
          }

      private void CircularProgressBarIsVisibleChanged(object sender,DependencyPropertyChangedEventArgs e)
          {
          // Visibility changes before Loaded, or after the resource lookup found nothing, are
          // ignored.
          if (_sb == null)
              return;

          if ((bool)e.NewValue)
              {
              _sb.Begin();
              _sb.Resume();
              }
          else
              {
              _sb.Pause();
              }
          }

      private void CircularProgressBarLoaded(object sender,RoutedEventArgs e)
          {
          _sb = (Storyboard)TryFindResource("spinning");
          // If the control loads hidden, the first start waits for the visibility handler.
          if (_sb != null && IsVisible)
              _sb.Begin();
          }

      public Duration Duration
      {
        get
        {
          return (Duration)GetValue(DurationProperty);
        }
        set
        {
          SetValue(DurationProperty,value);
        }
      }
  }
}
