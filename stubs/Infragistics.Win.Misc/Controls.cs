// Stand-in for Infragistics.Win.Misc's UltraButton, UltraLabel and UltraGroupBox: the WinForms controls, showing their appearance.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public enum GroupBoxBorderStyle
    {
        Default,
        Rectangular,
        Rounded,
        None
    }

    /// <summary>A button with a normal, hot-tracked and pressed appearance.</summary>
    public class UltraButton : Button
    {
        private Appearance myAppearance = new Appearance();
        private bool myHot;
        private bool myPressed;

        public Appearance Appearance
        {
            get { return myAppearance; }
            set { myAppearance = value ?? new Appearance(); ShowAppearance(); }
        }

        public Appearance HotTrackAppearance { get; set; } = new Appearance();
        public Appearance PressedAppearance { get; set; } = new Appearance();
        public UIElementButtonStyle ButtonStyle { get; set; }
        public Size ImageSize { get; set; }
        public bool ShowFocusRect { get; set; }
        public bool ShowOutline { get; set; }
        public bool UseAppStyling { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }

        /// <summary>The space around the content: Width at the left and right, Height at the top and bottom.</summary>
        public new Size Padding
        {
            get { return new Size(base.Padding.Left, base.Padding.Top); }
            set { base.Padding = new Padding(value.Width, value.Height, value.Width, value.Height); }
        }

        public DefaultableBoolean UseFlatMode
        {
            get { return FlatStyle == FlatStyle.Flat ? DefaultableBoolean.True : DefaultableBoolean.False; }
            set { FlatStyle = value == DefaultableBoolean.True ? FlatStyle.Flat : FlatStyle.Standard; }
        }

        protected override void OnMouseEnter(EventArgs e) { myHot = true; ShowAppearance(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { myHot = false; ShowAppearance(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { myPressed = true; ShowAppearance(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { myPressed = false; ShowAppearance(); base.OnMouseUp(e); }

        private void ShowAppearance()
        {
            myAppearance.ApplyTo(this);
            if (myHot)
            {
                (myPressed ? PressedAppearance : HotTrackAppearance).ApplyTo(this);
            }

            Image = myAppearance.Image as Image;
        }
    }

    /// <summary>A label with an appearance.</summary>
    public class UltraLabel : Label
    {
        private Appearance myAppearance = new Appearance();

        /// <summary>The space around the content: Width at the left and right, Height at the top and bottom.</summary>
        public new Size Padding
        {
            get { return new Size(base.Padding.Left, base.Padding.Top); }
            set { base.Padding = new Padding(value.Width, value.Height, value.Width, value.Height); }
        }

        public Appearance Appearance
        {
            get { return myAppearance; }
            set { myAppearance = value ?? new Appearance(); myAppearance.ApplyTo(this); }
        }
    }

    /// <summary>A group box with an appearance and a border style.</summary>
    public class UltraGroupBox : GroupBox, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        private Appearance myAppearance = new Appearance();

        public Appearance Appearance
        {
            get { return myAppearance; }
            set { myAppearance = value ?? new Appearance(); myAppearance.ApplyTo(this); }
        }

        public GroupBoxBorderStyle BorderStyle { get; set; }
    }
}
