using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// One tab of the tax tab bar: drawn from its on or off image (hover and pressed images when
    /// given), with the image's left and right ends kept and the middle stretched to the tab's
    /// width, and its text on top. A click turns a tab on; a tab treated as a button stays off.
    /// </summary>
    public class GraphicTab : Control
    {
        private bool myOn;
        private bool myHover;
        private bool myPressed;
        private bool myAutoSizeText;

        public GraphicTab()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            TextColorOff = Color.Black;
            TextColorOn = Color.Black;
        }

        public Image OffImage { get; set; }
        public Image OffHoverImage { get; set; }
        public Image OnImage { get; set; }
        public Image OnHoverImage { get; set; }
        public Image OnClickedImage { get; set; }
        public Color TextColorOff { get; set; }
        public Color TextColorOn { get; set; }

        /// <summary>How far down the text sits when the tab is off, and when it is on.</summary>
        public int TextOffsetOff { get; set; }
        public int TextOffsetOn { get; set; }

        /// <summary>The image's columns left of this and right of the other stay as they are; the rest stretches.</summary>
        public int LeftStretchPos { get; set; }
        public int RightStretchPos { get; set; }

        /// <summary>Space added on each side of the text when the tab sizes to it.</summary>
        public int TextPaddding { get; set; }

        /// <summary>A button shows itself on only while pressed.</summary>
        public bool TreatAsButton { get; set; }

        public bool On
        {
            get
            {
                return myOn;
            }
            set
            {
                myOn = value;
                Invalidate();
            }
        }

        /// <summary>The tab widens to its text (and padding) when the text does not fit.</summary>
        public bool AutoSizeText
        {
            get
            {
                return myAutoSizeText;
            }
            set
            {
                myAutoSizeText = value;
                FitText();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitText();
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitText();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            myHover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            myHover = false;
            myPressed = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            myPressed = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            myPressed = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            bool on = TreatAsButton ? myPressed : myOn;
            Image image = on
                ? (myPressed && OnClickedImage != null ? OnClickedImage : (myHover && OnHoverImage != null ? OnHoverImage : OnImage))
                : (myHover && OffHoverImage != null ? OffHoverImage : OffImage);
            if (image != null)
            {
                DrawStretched(e.Graphics, image);
            }

            Rectangle textArea = new Rectangle(0, on ? TextOffsetOn : TextOffsetOff, Width, Height);
            TextRenderer.DrawText(e.Graphics, Text, Font, textArea, on ? TextColorOn : TextColorOff, TextFormatFlags.HorizontalCenter | TextFormatFlags.Top | TextFormatFlags.SingleLine);
        }

        private void DrawStretched(Graphics g, Image image)
        {
            int left = Math.Max(0, Math.Min(LeftStretchPos, image.Width));
            int right = Math.Max(left, Math.Min(RightStretchPos > 0 ? RightStretchPos : image.Width, image.Width));
            int rightWidth = image.Width - right;
            int middle = Math.Max(0, Width - left - rightWidth);
            g.DrawImage(image, new Rectangle(0, 0, left, Height), new Rectangle(0, 0, left, image.Height), GraphicsUnit.Pixel);
            g.DrawImage(image, new Rectangle(left, 0, middle, Height), new Rectangle(left, 0, Math.Max(1, right - left), image.Height), GraphicsUnit.Pixel);
            g.DrawImage(image, new Rectangle(left + middle, 0, rightWidth, Height), new Rectangle(right, 0, rightWidth, image.Height), GraphicsUnit.Pixel);
        }

        private void FitText()
        {
            if (!myAutoSizeText || string.IsNullOrEmpty(Text))
            {
                return;
            }

            int needed = TextRenderer.MeasureText(Text, Font).Width + 2 * TextPaddding;
            if (needed > Width)
            {
                Width = needed;
            }
        }
    }
}
