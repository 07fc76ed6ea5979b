using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Intuit.LORVIVIO.Common.View
{
  /// <summary>
  /// Arranges a panel's child in its new slot and slides it there from where it stood.
  /// </summary>
  internal static class AnimatedPanelHelper
  {
    public static void ArrangeChild(Panel panel, UIElement element, Rect rect, Duration duration)
    {
      var oldOffset = VisualTreeHelper.GetOffset(element);
      var translate = element.RenderTransform as TranslateTransform;
      element.Arrange(rect);
      if (translate == null)
      {
        // First arrange: no earlier slot to slide from.
        element.RenderTransform = new TranslateTransform();
        return;
      }
      var fromX = oldOffset.X + translate.X - rect.X;
      var fromY = oldOffset.Y + translate.Y - rect.Y;
      translate.BeginAnimation(TranslateTransform.XProperty, new DoubleAnimation(fromX, 0, duration));
      translate.BeginAnimation(TranslateTransform.YProperty, new DoubleAnimation(fromY, 0, duration));
    }
  }
}
