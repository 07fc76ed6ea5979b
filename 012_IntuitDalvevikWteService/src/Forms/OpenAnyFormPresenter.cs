using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Feeds the debug "Open Any Form" window: every form template of the runtime, hidden ones
    /// included, and every form copy of the return. Both are read from the tax data model on each
    /// call; without it both are empty.
    /// </summary>
    public class OpenAnyFormPresenter
    {
        public IList<ContainerTemplateList> ContainerTemplates
        {
            get
            {
                ITaxDataModelService taxService = TaxService;
                if (taxService == null)
                {
                    return new List<ContainerTemplateList>();
                }

                EnumerateContainerTemplatesContext context = new EnumerateContainerTemplatesContext(taxService.ActiveRuntime.Id);
                context.TaxReturnProjectId = taxService.ActiveTaxReturnProject.Id;
                context.SortForHierarchicalDisplay = true;
                return taxService.EnumerateContainerTemplates(context);
            }
        }

        public IList<ContainerCopyList> ContainerCopies
        {
            get
            {
                ITaxDataModelService taxService = TaxService;
                if (taxService == null)
                {
                    return new List<ContainerCopyList>();
                }

                EnumerateContainerCopiesContext context = new EnumerateContainerCopiesContext(taxService.ActiveTaxReturnProject);
                context.SortForHierarchicalDisplay = true;
                return taxService.EnumerateContainerCopies(context);
            }
        }

        private ITaxDataModelService TaxService
        {
            get
            {
                return ServiceMediator.CommandMediator.Publish(
                    "Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", this, new EventArgs()) as ITaxDataModelService;
            }
        }
    }
}
