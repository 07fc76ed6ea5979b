/*
 * Dialog that lets the user pick a container template in the embedded view and passes it to
 * subscribers of AddFormToReturn. The Add button starts disabled in the layout and then follows
 * the view's ValidTemplateSelected flag. That flag is read once on Load and again on each matching
 * PropertyChanged. Cancel closes the dialog without raising the event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace Intuit.Dalvevik.Wte.Service.Forms
{
    public partial class AddFormToReturnDialog : Form
    {
        public AddFormToReturnDialog()
        {
            InitializeComponent();
        }

        #region "Form Events"
        private void myCancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void myAddFormButton_Click(object sender, EventArgs e)
        {
            AddFormToTaxReturnEventArgs argsw = new AddFormToTaxReturnEventArgs();
            argsw.TemplateToCreate = myAddFormView.SelectedContainerTemplate;
            // With no subscribers the selection is dropped and the dialog just closes.
            if (AddFormToReturn != null) {
                AddFormToReturn(this, argsw);
            }
            this.Close();
        }

        public event EventHandler<AddFormToTaxReturnEventArgs> AddFormToReturn;

        private void AddFormToReturnDialog_Load(object sender, EventArgs e)
        {
            // Skipped in the designer; at runtime the button is synced before listening, so a
            // template already valid at load is honoured.
            if (!this.DesignMode) {
                myAddFormButton.Enabled = myAddFormView.ValidTemplateSelected;
                myAddFormView.PropertyChanged += new PropertyChangedEventHandler(myAddFormView_PropertyChanged);
            }
        }

        private void myAddFormView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ValidTemplateSelected") {
                myAddFormButton.Enabled = myAddFormView.ValidTemplateSelected;
            }
        }
        #endregion
    }
}
