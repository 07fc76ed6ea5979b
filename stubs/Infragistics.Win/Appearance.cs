// Stand-in for Infragistics.Win.Appearance and the enums the designers set: holds the look that a control applies.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum DefaultableBoolean
    {
        Default,
        True,
        False
    }

    public enum Alpha
    {
        Default,
        Opaque,
        Transparent,
        UseAlphaLevel
    }

    public enum ImageBackgroundStyle
    {
        Default,
        Centered,
        Stretched,
        Tiled
    }

    public enum UIElementButtonStyle
    {
        Default,
        Button,
        Flat,
        FlatBorderless,
        Borderless
    }

    public enum UIElementBorderStyle
    {
        Default,
        None,
        Solid,
        Rounded1
    }

    /// <summary>Margins of a background image that are not stretched.</summary>
    public class ImageBackgroundStretchMargins
    {
        public ImageBackgroundStretchMargins(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
    }

    /// <summary>The look of a control or of one of its states.</summary>
    public class Appearance
    {
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Alpha BackColorAlpha { get; set; }
        public Alpha BorderAlpha { get; set; }
        public Color ForeColor { get; set; }
        public Cursor Cursor { get; set; }
        public object Image { get; set; }
        public Image ImageBackground { get; set; }
        public ImageBackgroundStretchMargins ImageBackgroundStretchMargins { get; set; }
        public ImageBackgroundStyle ImageBackgroundStyle { get; set; }
        public string TextHAlignAsString { get; set; }
        public string TextVAlignAsString { get; set; }
        public Color ForeColorDisabled { get; set; }
        public HAlign ImageHAlign { get; set; }
        public VAlign ImageVAlign { get; set; }
        public FontData FontData { get; } = new FontData();

        /// <summary>Gives the control the colours, cursor and image of this appearance.</summary>
        public void ApplyTo(Control control)
        {
            // A see-through color is shown only by controls that take one (a tree keeps its own).
            if (!BackColor.IsEmpty && BackColorAlpha != Alpha.Transparent && (BackColor.A == 255 || !(control is TreeView)))
            {
                control.BackColor = BackColor;
            }

            if (!ForeColor.IsEmpty)
            {
                control.ForeColor = ForeColor;
            }

            control.Font = FontData.ApplyTo(control.Font);

            if (Cursor != null)
            {
                control.Cursor = Cursor;
            }

            if (ImageBackground != null)
            {
                control.BackgroundImage = ImageBackground;
                control.BackgroundImageLayout = ImageBackgroundStyle == ImageBackgroundStyle.Tiled ? ImageLayout.Tile : ImageLayout.Stretch;
            }
        }
    }
}
