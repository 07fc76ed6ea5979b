/*
 * Backs the Import W2 PDF overlay. The view reports the chosen import option through
 * ImportOptionSelectedCommand. OKButtonCommand then either flags a missing choice or sends the
 * choice with an EIN import status read from the FW2 form data as an experiment action, and hides
 * the overlay.
 */
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.ImportW2PDF
{
    /// <summary>
    /// View model class for ImportW2PDFExperiment
    /// </summary>
    public class ImportW2PDFExperimentViewModel : ViewModelBase
    {        
        #region Member_Variables

        /// <summary>
        /// Holds the last option passed by the view; it stays null until a selection is made, and
        /// while null it blocks OK.
        /// </summary>
        private string selectedOption;
        private string einImportStatus;
        /// <summary>
        /// Raised when OK is pressed with no selection and cleared on a valid submit; the setter
        /// notifies the view on every assignment.
        /// </summary>
        private bool displayErrorMessage = false;
        private ICommand okButtonCommand;
        private ICommand importOptionSelectedCommand;

        #endregion Member_Variables

        #region Properties_And_Indexers

        public bool DisplayErrorMessage
        {
            get { return displayErrorMessage; }
            set
            {
                this.displayErrorMessage = value;
                this.OnPropertyChanged("DisplayErrorMessage");
            }
        }

        public ICommand OKButtonCommand
        {
            get
            {
                if (okButtonCommand == null)
                {
                    // Created lazily once and then reused, so the view binds to the same command
                    // object each time.
                    okButtonCommand = new RelayCommand(() => this.ContinueCommandExecute());
                }
                return okButtonCommand;
            }
        }

        private void ContinueCommandExecute()
        {
            // A null, empty or whitespace-only choice does not submit; the overlay stays open with
            // the error shown.
            if (!string.IsNullOrWhiteSpace(selectedOption))
            {
                DisplayErrorMessage = false;

                // A new dictionary per submit keeps the Add calls below from hitting duplicate
                // keys when OK is pressed more than once.
                Dictionary<string, string> OIIProperties = new Dictionary<string, string>();

                ITaxDataModelService taxDataModel = Ioc.Resolve<ITaxDataModelService>();
                int fw2CopyCount = taxDataModel.GetNumOfFormCopies("FW2");

                // The status is chosen in order: no EIN gives NoEIN; an EIN with hResult exactly
                // "0" gives Success; any other hResult, including empty, gives Fail.
                if (!string.IsNullOrWhiteSpace(taxDataModel.GetFormFieldValue("FW2", "ein", 0, fw2CopyCount)))
                {
                    var hResult = taxDataModel.GetFormFieldValue("FW2", "hResult", 0, fw2CopyCount);
                    if (!string.IsNullOrWhiteSpace(hResult) && hResult.Equals("0"))
                    {
                        einImportStatus = "Success";
                    }
                    else
                    {
                        einImportStatus = "Fail";
                    }
                }
                else
                {
                    einImportStatus = "NoEIN";
                }
                OIIProperties.Add("EINImportStatus", einImportStatus);

                OIIProperties.Add("ImportW2PDFChoice", selectedOption);

                // The action is sent before the overlay is hidden, so the choice is reported
                // before the view goes away.
                ImportW2PDFExperiment.Instance.SendAction("ImportW2PDFAction", OIIProperties);                

                ServiceMediator.CommandMediator.Publish(ServiceCommands.HideAppOverlay, this, null);
            }
            else
            {
                DisplayErrorMessage = true;
            }
        }

        public ICommand ImportOptionSelectedCommand
        {
            get
            {
                if (importOptionSelectedCommand == null)
                {
                    importOptionSelectedCommand = new RelayCommand<string>((parameter) => ImportOptionSelectedCommandExecute(parameter));
                }
                return importOptionSelectedCommand;
            }
        }

        private void ImportOptionSelectedCommandExecute(string param)
        {
            // Only stores the value; validation waits until OK is pressed.
            selectedOption = param;
        }

        #endregion Properties_And_Indexers
    }
}
