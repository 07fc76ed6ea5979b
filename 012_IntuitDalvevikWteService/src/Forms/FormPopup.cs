/*
 * Popup window that embeds a forms view control in a panel and drives it from a toolbar. The
 * constructor takes the given accessor, or a CoreFormsViewControlAccessor when none is given. It
 * sets the accessor's address and indexes, docks its control, and builds a FormPresenter from that
 * same address. Print is routed to the presenter and the magnify items set the accessor's
 * ScalingFactor. On close the accessor is prepared, its control is hidden and disposed, and the
 * presenter is disposed.
 */
using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    public partial class FormPopup : Form
    {
        #region "Private Variables"
        IFormsViewControlAccessor myHost;

        #endregion

        /// <summary>
        /// A null hostAccessor selects the default accessor; displayName becomes the window
        /// caption.
        /// </summary>
        public FormPopup(IFormsViewControlAccessor hostAccessor, string formAddress, int fieldIndex, int elementIndex, string displayName)
        {
            InitializeComponent();

            if (hostAccessor == null) {
                myHost = new CoreFormsViewControlAccessor();
            } else {
                myHost = hostAccessor;
            }
            myHost.FormAddress = formAddress;
            myHost.FieldIndex = fieldIndex;
            myHost.ElementIndex = elementIndex;

            myHost.Control.Dock = DockStyle.Fill;
            myFormPanel.Controls.Add(myHost.Control);
            
            this.Text = displayName;

            // Built after the accessor's FormAddress is assigned, so the presenter reads the
            // address back from the accessor.
            Presenter = new FormPresenter(myHost.FormAddress);
        }

        public FormPopup(string formAddress, int fieldIndex, int elementIndex, string displayName) : this(null, formAddress, fieldIndex, elementIndex, displayName) { }

        public FormPresenter Presenter { get; set; }

        #region "Form Events"
        private void myCloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormPopup_Load(object sender, EventArgs e)
        {
        }
        #endregion

        #region "Toolbar"
        #region Tool Events
        private void ultraToolbarsManager1_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
        {
            // Cases match the tool keys created in the layout, where each scale tool is keyed by
            // its percentage text; for example "75%" sets ScalingFactor to 75. Any other key, such
            // as "Help", falls through and does nothing.
            switch (e.Tool.Key)
            {
                case "Print":
                    Presenter.PrintForm();
                    break;
                case "20%":
                    myHost.ScalingFactor = 20;
                    break;
                case "50%":
                    myHost.ScalingFactor = 50;
                    break;
                case "75%":
                    myHost.ScalingFactor = 75;
                    break;
                case "100%":
                    myHost.ScalingFactor = 100;
                    break;
                case "200%":
                    myHost.ScalingFactor = 200;
                    break;
                case "300%":
                    myHost.ScalingFactor = 300;
                    break;

            }
        }
        #endregion
        #endregion

        private void FormPopup_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs while the control is still alive, before it is hidden and disposed; the
            // presenter is disposed last.
            myHost.PrepareToClose();
            // Must go through these steps below instead of Remove to ensure control becomes disposed
            myHost.Control.SuspendLayout(); // Do NOT resume prior to disposal, it disconnects runtime->designtime w/ no way back :(
            myHost.Control.Visible = false;
            myHost.Control.Dispose();

            // Allow the presenter to cleanup any held references
            Presenter.Dispose();
        }
    }
}
