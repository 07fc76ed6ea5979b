using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;
using Xunit;

namespace Tests.Returns
{
    public class FormsViewsTests
    {
        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        // The form view hosts the engine's form control, opens it at the 100% zoom item, and raises
        // a zoom below 5% to 5%.
        [Fact]
        public void FormViewShowsTheEngineFormAtItsZoom()
        {
            var hosted = new CoreFormsViewControlAccessor { FormAddress = "US1040PER$F1040$1" };
            using (var host = new Form())
            {
                var view = new FormView(hosted) { Dock = DockStyle.Fill };
                host.Controls.Add(view);
                host.Show();
                Application.DoEvents();

                Assert.Same(view, hosted.Control.Parent.Parent);
                Assert.Equal(100, hosted.ScalingFactor);
                view.FormScale = 2;
                Assert.Equal(5, hosted.ScalingFactor);
            }
        }

        // The debug "Open Any Form" dialog lists the form set's hidden templates; opening a template
        // asks the host to show it, and the copy the engine then adds is what the dialog returns.
        [Fact]
        public void OpenAnyFormDialogListsTemplatesAndReturnsTheCreatedCopy()
        {
            var formSet = new GroupTemplate { Id = "US1040PER" };
            var templates = new ContainerTemplateList { Parent = formSet };
            var hidden = new ContainerTemplate { Id = "US1040PER$F1040", ShortName = "1040", LongName = "Form 1040", Internal = true };
            templates.Templates.Add(hidden);
            templates.Templates.Add(new ContainerTemplate { Id = "US1040PER$W2", ShortName = "W-2", LongName = "Wages", Internal = false });
            var copies = new ContainerCopyList { Parent = new GroupCopy { Template = formSet } };
            var engine = new EngineDouble { ActiveTaxReturnProject = new TaxReturnProject(), ActiveRuntime = new TaxRuntime { Id = "runtime" } };
            engine.ContainerTemplates.Add(templates);
            engine.ContainerCopies.Add(copies);

            FormsDisplayEventArgs shown = null;
            EventHandler showForm = (s, e) =>
            {
                shown = (FormsDisplayEventArgs)e;
                copies.Containers.Add(new ContainerCopy { Address = "US1040PER$F1040$1", LongName = "Form 1040" });
            };
            CommandHandler tdm = (s, e) => engine;
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", tdm);
            UseCaseMeditor.EventMediator.Subscribe(Intuit.Dalvevik.Wte.UseCase.Commands.ShowFormAsync, showForm);
            try
            {
                using (new WntaConfig(new Dictionary<string, string>(), null, new Dictionary<string, string>()))
                using (var dialog = new OpenAnyFormDialog(new OpenAnyFormPresenter()))
                {
                    dialog.Show();
                    Application.DoEvents();
                    ListView templateList = Find<OpenAnyFormView>(dialog).InternalListView;
                    Assert.Equal(new[] { "F1040" }, templateList.Items.Cast<ListViewItem>().Select(i => i.Text));

                    dialog.openView_OpenFormTemplate(null, new ContainerEventArgs(hidden, true));

                    Assert.Equal("US1040PER$F1040", shown.FormTemplateAddress);
                    Assert.Equal("US1040PER$F1040$1", dialog.Copy.Address);
                    Assert.True(dialog.UseLegacyPopup);
                    Assert.False(dialog.Visible);
                }
            }
            finally
            {
                ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", tdm);
                UseCaseMeditor.EventMediator.Unsubscribe(Intuit.Dalvevik.Wte.UseCase.Commands.ShowFormAsync, showForm);
            }
        }
    }
}
