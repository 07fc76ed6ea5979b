using System;
using System.Windows.Forms;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Provides a progress bar that moves smoothly.
    /// </summary>
    internal class SmoothProgressBar : System.Windows.Forms.Panel
    {

        /// <summary>
        /// Contains the label that shows the text behind the foreground panel.
        /// </summary>
        private System.Windows.Forms.Label mBackgroundLabel = new Label();

        /// <summary>
        /// Contains the label that shows the text on the foreground panel.
        /// </summary>
        private System.Windows.Forms.Label mForegroundLabel = new Label();

        /// <summary>
        /// Contains the overlay control.
        /// </summary>
        private System.Windows.Forms.Panel mForegroundPanel = new Panel();

        /// <summary>
        /// Stores the current text that is displayed in the progress bar.
        /// </summary>
        private string mText = "";

        /// <summary>
        /// Stores the the color of the ForegroundPanel.
        /// </summary>
        private System.Drawing.Color mProgressBarColor = System.Drawing.Color.LightGray;

        /// <summary>
        /// Initializes a new instance of the <see cref="SmoothProgressBar"/> class.
        /// </summary>
        public SmoothProgressBar()
        {
            // Initializes the control.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the value of the progress bar.
        /// </summary>
        public int Value {
            get { 
                return mValue;
            }

            set {
                // The raw value is stored without clamping, so the getter can return numbers
                // outside 0 to 100.
                mValue = value;

                // Recalculates the width of the foreground panel.
                mForegroundPanel.Width = CalculateForegroundPanelWidth();
            }

        }

        /// <summary>
        /// Contains the value of the <see cref="Value"/> property.
        /// </summary>
        private int mValue;

        /// <summary>
        /// Gets or sets the text that is displayed in the progress bar.
        /// </summary>
        public override string Text {
            get {
                return mText;
            }

            set {
                mText = value;

                // Sets the text.
                mBackgroundLabel.Text = value;
                // Both labels get the same caption and span the full control width. The foreground
                // label sits inside the panel, so the panel crops it and the caption stays aligned
                // across the filled and empty parts.
                mForegroundLabel.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the color of the ProgressBarColor.
        /// </summary>
        public System.Drawing.Color ProgressBarColor {
            get {
                return mProgressBarColor;
            }

            set {
                mProgressBarColor = value;
                // This updates the panel right away so a color change shows even if Value stays
                // the same.
                mForegroundPanel.BackColor = value;
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.Resize"/> event.
        /// </summary>
        /// <param name="eventargs">Contains the event data.</param>
        protected override void OnResize(EventArgs eventargs)
        {
            this.SuspendLayout();

            // Positions and sizes the background label.
            mBackgroundLabel.Height = this.Height - 2;
            // Labels are two pixels shorter than the control to allow for the FixedSingle border.
            mBackgroundLabel.Width = this.Width;

            // Positions and sizes the foreground label.
            mForegroundLabel.Height = this.Height - 2;
            // The foreground label is as wide as the whole bar, not the panel, so its centered
            // text lines up exactly with the background label.
            mForegroundLabel.Width = this.Width;

            // Positions and sizes the foreground panel.
            mForegroundPanel.Height = this.Height;
            // The fill width depends on Width, so it must be recalculated after every resize.
            mForegroundPanel.Width = CalculateForegroundPanelWidth();

            this.ResumeLayout(true);

            // Calls the base method.
            base.OnResize(eventargs);
        }


        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            // Initializes the progress bar.
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = BorderStyle.FixedSingle;

            // Initializes the background label.
            mBackgroundLabel.ForeColor = System.Drawing.Color.Black;
            mBackgroundLabel.Height = this.Height - 2;
            mBackgroundLabel.Location = new System.Drawing.Point(0, 0);
            mBackgroundLabel.Text = mText;
            mBackgroundLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            mBackgroundLabel.Width = this.Width;
            this.Controls.Add(mBackgroundLabel);

            // Initializes the foreground label.
            mForegroundLabel.ForeColor = System.Drawing.Color.Black;
            mForegroundLabel.Height = this.Height - 2;
            mForegroundLabel.Location = new System.Drawing.Point(0, 0);
            mForegroundLabel.Text = mText;
            mForegroundLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            mForegroundLabel.Width = this.Width;
            mForegroundPanel.Controls.Add(mForegroundLabel);

            // Initializes the foreground panel.
            mForegroundPanel.BackColor = mProgressBarColor;
            mForegroundPanel.Height = this.Height;
            mForegroundPanel.Location = new System.Drawing.Point(0, 0);
            mForegroundPanel.Width = CalculateForegroundPanelWidth();
            this.Controls.Add(mForegroundPanel);

            // Brings the foreground panel the the front.
            mForegroundPanel.BringToFront();

            this.ResumeLayout(true);
        }


        /// <summary>
        /// Calculates the with of the foreground panel.
        /// </summary>
        private int CalculateForegroundPanelWidth()
        {
            // Values outside 0 to 100 are clamped here: zero or negative gives an empty bar, and
            // 100 or more fills the whole width.
            if (mValue <= 0)
            {
                return 0;
            }
            else if (mValue >= 100)
            {
                return this.Width;
            }
            else
            {
                // Integer math multiplies before dividing so values from 1 to 99 keep their
                // precision. For example, Width 250 and Value 37 give 9250 / 100 = 92 pixels.
                return this.Width * mValue / 100;
            }
        }
    }
}
