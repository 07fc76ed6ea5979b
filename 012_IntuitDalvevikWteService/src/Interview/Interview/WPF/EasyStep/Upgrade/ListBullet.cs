/*
 * Draws a small bullet glyph whose shape comes from a string dependency property. The property is
 * registered with AffectsRender, so setting BulletStyle makes WPF call OnRender again with the new
 * shape.
 */
using System.Windows;
using System.Windows.Media;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade
{
    /// <summary>
    /// The bullet in front of a list line, drawn in the style BulletStyle names: "Disc" (the
    /// default), "OrangeDisc" or "Dash".
    /// </summary>
    public class ListBullet : FrameworkElement
    {
        public static readonly DependencyProperty BulletStyleProperty =
            DependencyProperty.Register("BulletStyle", typeof(string), typeof(ListBullet),
                new FrameworkPropertyMetadata("Disc", FrameworkPropertyMetadataOptions.AffectsRender));

        public string BulletStyle
        {
            get { return (string)GetValue(BulletStyleProperty); }
            set { SetValue(BulletStyleProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Asks for 14 by 8 whatever space is offered, so every bullet takes the same room in
            // its line. Each shape below fits inside this box: the dash spans x 1 to 8 and the
            // larger disc spans 0.5 to 7.5.
            return new Size(14, 8);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            switch (BulletStyle)
            {
                case "Dash":
                    drawingContext.DrawRectangle(Brushes.Black, null, new Rect(1, 3, 7, 2));
                    break;
                case "OrangeDisc":
                    drawingContext.DrawEllipse(Brushes.OrangeRed, null, new Point(4, 4), 3.5, 3.5);
                    break;
                // Any value other than "Dash" or "OrangeDisc", including null or a misspelled
                // name, draws the black disc.
                default:
                    drawingContext.DrawEllipse(Brushes.Black, null, new Point(4, 4), 3, 3);
                    break;
            }
        }
    }
}
