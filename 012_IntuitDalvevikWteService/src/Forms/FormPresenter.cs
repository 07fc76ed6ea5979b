using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Print;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Acts for a view that shows one form of the return: prints it, removes it from the return,
    /// closes it, or goes back to the interview.
    /// </summary>
    public class FormPresenter : IDisposable
    {
        public FormPresenter(string formAddress)
        {
            FormAddress = formAddress;
        }

        /// <summary>The address of the form shown; the part before the first '$' is its form set.</summary>
        public string FormAddress { get; private set; }

        /// <summary>
        /// Prints the form set of this form through the print manager, when one is registered.
        /// </summary>
        public void PrintForm()
        {
            IPrintManager printManager = Ioc.TryResolve<IPrintManager>();
            if (printManager != null && !string.IsNullOrEmpty(FormAddress))
            {
                printManager.ShowPrintWindow(PrintSelections.SelectedForms, false, new List<string> { FormAddress.Split('$')[0] });
            }
        }

        /// <summary>
        /// Removes this form's copy from the return; once the engine has removed it, the form is
        /// closed. Returns whether it was removed.
        /// </summary>
        public bool RemoveForm()
        {
            bool removed = RemoveFromReturn();
            if (removed)
            {
                CloseForm();
            }

            return removed;
        }

        /// <summary>Asks the engine to remove the copy at this address from the return.</summary>
        protected bool RemoveFromReturn()
        {
            ITaxDataModelService taxService = Ioc.TryResolve<ITaxDataModelService>();
            if (taxService == null || string.IsNullOrEmpty(FormAddress))
            {
                return false;
            }

            RemoveContainerCopyContext context = new RemoveContainerCopyContext(taxService.ActiveTaxReturnProject);
            context.ContainerFormAddress = FormAddress;
            return taxService.RemoveContainerCopyByUUID(context, new CoreFormsAccessor().Forms.GetFormId(FormAddress));
        }

        /// <summary>Asks the forms service to close the views of this form.</summary>
        public void CloseForm()
        {
            IFormsService formsService = Ioc.TryResolve<IFormsService>();
            if (formsService != null)
            {
                formsService.CloseForm(FormAddress);
            }
        }

        public void GoToInterview()
        {
            UseCaseMeditor.EventMediator.Publish(Commands.SwitchToInterview, this, EventArgs.Empty);
        }

        public virtual void Dispose()
        {
        }
    }
}
