using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    /// <summary>
    /// Helpers for placing forms on the screens.
    /// </summary>
    public static class FormUtilities
    {
        /// <summary>
        /// Moves (and if need be shrinks) a window rectangle so that it lies within the working area
        /// of the screen nearest to it.
        /// </summary>
        public static void PositionWithinScreenBounds(ref Point location, ref Size size)
        {
            Rectangle area = Screen.GetWorkingArea(new Rectangle(location, size));
            size = new Size(System.Math.Min(size.Width, area.Width), System.Math.Min(size.Height, area.Height));
            int x = System.Math.Max(area.Left, System.Math.Min(location.X, area.Right - size.Width));
            int y = System.Math.Max(area.Top, System.Math.Min(location.Y, area.Bottom - size.Height));
            location = new Point(x, y);
        }
    }
}
