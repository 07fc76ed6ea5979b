/*
 * Stacks children one after another along Orientation, like a StackPanel, but hands each computed
 * slot and the Duration value to AnimatedPanelHelper.ArrangeChild instead of arranging the child
 * directly.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
namespace Intuit.LORVIVIO.Common.View
{
  public class AnimatedStackPanel : StackPanel
  {
    /// <summary>
    /// Defaults to 200 milliseconds.
    /// </summary>
    public static readonly DependencyProperty DurationProperty = DependencyProperty.Register("Duration",typeof(Duration),typeof(AnimatedStackPanel),new UIPropertyMetadata(new Duration(new TimeSpan(0, 0, 0, 0, 200))));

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

    protected override Size ArrangeOverride(Size arrangeSize)
    {
      var children = Children;
      Rect rect = new Rect(arrangeSize);
      double dXOffset = 0;
      double dYOffset = 0;
      UIElement element;

      bool isHorizontal = (Orientation == Orientation.Horizontal);

      for (int i = 0, count = children.Count; i < count; i++)
      {
        element = children[i];
        if (element != null)
        {
          if (isHorizontal)
          {
            // The offset is the previous child's desired width, so children with widths 30 and 50
            // get X = 0 and X = 30; null children are skipped without advancing it.
            rect.X += dXOffset;
            dXOffset = element.DesiredSize.Width;
            rect.Width = dXOffset;
            // The cross axis takes the larger of the panel's size and the child's desired size.
            rect.Height = Math.Max(arrangeSize.Height, element.DesiredSize.Height);
          }

          else
          {
            rect.Y += dYOffset;
            dYOffset = element.DesiredSize.Height;
            rect.Height = dYOffset;
            rect.Width = Math.Max(arrangeSize.Width, element.DesiredSize.Width);
          }

          AnimatedPanelHelper.ArrangeChild(this, element, rect, this.Duration);
        }
      }

      return arrangeSize;
    }

  }
}
