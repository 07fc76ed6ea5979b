using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Displays a hosted form with print, delete, zoom and navigation buttons.
    /// </summary>
    public partial class FormView : UserControl
    {
        private IFormsViewControlAccessor myHostedForm;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormView"/> class.
        /// </summary>
        /// <param name="hostedForm">The hosted form.</param>
        public FormView(IFormsViewControlAccessor hostedForm)
        {
            InitializeComponent();
            // Must follow InitializeComponent because the setter fills FormView_Fill_Panel and
            // sets the zoom combo; the resulting zoom change needs no Presenter yet.
            HostedForm = hostedForm;
            Presenter = new FormPresenter(HostedForm.FormAddress);
            // The designer may leave components null, so create it here to hold the Disposer.
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }
            // The designer's Dispose disposes this container, which in turn calls OnDispose and
            // disposes the Presenter.
            components.Add(new Disposer(OnDispose));
        }

        /// <summary>
        /// Gives the hosted form the focus when the view is loaded.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">EventArgs object</param>
        private void FormView_Load(object sender, EventArgs e)
        {
            if (myHostedForm != null && myHostedForm.Control != null)
            {
                myHostedForm.Control.Focus();
            }
        }

        public FormPresenter Presenter { get; set; }

        /// <summary>
        /// Hosted Form Property
        /// </summary>
        public IFormsViewControlAccessor HostedForm
        {
            get
            {
                // The getter never returns null; it falls back to a CoreFormsViewControlAccessor.
                if (myHostedForm == null)
                {
                    myHostedForm = new CoreFormsViewControlAccessor();
                }
                return myHostedForm;
            }
            set
            {
                myHostedForm = value;

                FormView_Fill_Panel.Controls.Clear();
                FormView_Fill_Panel.Controls.Add(myHostedForm.Control);
                myHostedForm.Control.Dock = DockStyle.Fill;

                // Index 3 is the 100% item; selecting it raises TextChanged, which applies the
                // scale to the new form.
                myZoomCombo.SelectedIndex = 3;
                myHostedForm.Control.Focus();
            }
        }

        /// <summary> 
        /// Use this to determine the desired scaling factor for the form view. 
        /// </summary>
        public int FormScale
        {
            get
            {
                return HostedForm.ScalingFactor;
            }
            set
            {
                int percent = value;
                // Scales below 5 percent are raised to 5, so 0 or a negative value shows the form
                // at 5%.
                if (percent < 5)
                    percent = 5;

                HostedForm.ScalingFactor = percent;
            }
        }

        #region Event Handlers 
        /// <summary>
        /// Remove the form 
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">EventArgs object</param>
        private void myRemoveFormButton_Click(object sender, EventArgs e)
        {
            Presenter.RemoveForm();
        }


        /// <summary>
        /// Zoom the form.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">EventArgs object</param>
        private void myZoomCombo_TextChanged(object sender, EventArgs e)
        {
            // Falls back to 100% when the combo's value is not an int, for example when free text
            // is typed.
            int scale = 100;
            try
            {
                scale = (int)myZoomCombo.Value;
            }
            catch (System.InvalidCastException)
            {
            }
            catch (System.NullReferenceException)
            {
            }
            FormScale = scale;
        }

        /// <summary>
        /// Print the form.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">EventArgs object</param>
        private void myPrintFormButton_Click(object sender, EventArgs e)
        {
            Presenter.PrintForm();
        }

        /// <summary>
        /// Called by Disposer when the container is disposed; the disposing flag is not used.
        /// </summary>
        public void OnDispose(bool disposing)
        {
            Presenter.Dispose();
        }

        private void myCloseFormButton_Click(object sender, EventArgs e)
        {
            Presenter.CloseForm();
        }

        private void myBackToInterviewButton_Click(object sender, EventArgs e)
        {
            Presenter.GoToInterview();
        }

        #endregion

        /// <summary>
        /// Component that calls back when the container is disposed.
        /// </summary>
        internal class Disposer : System.ComponentModel.Component
        {
            private Action<bool> dispose_;

            internal Disposer(Action<bool> disposeCallback)
            {
                dispose_ = disposeCallback;
            }

            protected override void Dispose(bool disposing)
            {
                // The base component is disposed before the callback runs.
                base.Dispose(disposing);
                dispose_(disposing);
            }
        }
    }
}
