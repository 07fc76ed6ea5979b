// Stand-in for the native engine's form view control (the core's CoreFormsViewControlAccessor), a host that can't be had: a plain control that shows the address of the form asked for, at the scale set; it handles no editing commands.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    public class CoreFormsViewControlAccessor : IFormsViewControlAccessor
    {
        private readonly FormControl myControl = new FormControl();

        public string FormAddress
        {
            get { return myControl.FormAddress; }
            set { myControl.FormAddress = value; myControl.Invalidate(); }
        }

        public int FieldIndex { get; set; }
        public int ElementIndex { get; set; }

        public UserControl Control
        {
            get { return myControl; }
        }

        public int ScalingFactor
        {
            get { return myControl.ScalingFactor; }
            set { myControl.ScalingFactor = value; myControl.Invalidate(); }
        }

        public void PrepareToClose()
        {
        }

        public bool CanExecute(string command, EventArgs args)
        {
            return false;
        }

        public bool Execute(string command, EventArgs args)
        {
            return false;
        }

        public bool CalculatorPaste(bool execute, string text)
        {
            return false;
        }

        public void BecomeActive()
        {
            myControl.Focus();
        }

        public void GoToInitialField()
        {
            FieldIndex = 0;
            ElementIndex = 0;
        }

        private class FormControl : UserControl
        {
            public FormControl()
            {
                BackColor = Color.White;
                ScalingFactor = 100;
            }

            public string FormAddress { get; set; }
            public int ScalingFactor { get; set; }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                using (Font font = new Font(Font.FontFamily, Font.Size * ScalingFactor / 100f))
                {
                    e.Graphics.DrawString(FormAddress ?? string.Empty, font, Brushes.Black, 10, 10);
                }
            }
        }
    }
}
