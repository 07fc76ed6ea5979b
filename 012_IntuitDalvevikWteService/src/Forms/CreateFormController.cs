using System;
using System.Linq;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Creates a form from a template chosen in the "Open Any Form" window: asks the host to show
    /// the template, which makes the engine add a copy to the return, then hands on the copy that
    /// was not in the return before through OpenCopy.
    /// </summary>
    public class CreateFormController
    {
        public event EventHandler<ContainerEventArgs> OpenCopy;

        public void CreateForm(OpenAnyFormPresenter presenter, ContainerEventArgs args, IWorkspace workspace)
        {
            var before = presenter.ContainerCopies.SelectMany(list => list.Containers).Select(copy => copy.Address).ToList();
            FormsDisplayEventArgs display = new FormsDisplayEventArgs();
            display.FormTemplateAddress = args.Template.Id;
            display.DisplayName = args.Template.ShortName == null ? args.Template.Id : args.Template.ShortName.Trim();
            UseCaseMeditor.EventMediator.Publish(Commands.ShowFormAsync, this, display);

            ContainerCopy created = presenter.ContainerCopies
                .SelectMany(list => list.Containers)
                .FirstOrDefault(copy => !before.Contains(copy.Address));
            if (created != null && OpenCopy != null)
            {
                OpenCopy(this, new ContainerEventArgs(created, args.UseLegacyPopup));
            }
        }
    }
}
