/*
 * Drives the forms user interface on real Windows Forms windows. Each test builds a control or
 * dialog, shows it, and calls Application.DoEvents so pending layout and load messages run before
 * it inspects the controls. Tests that need tax data hand an EngineDouble to the code, either
 * through the mediator command that returns the tax data service or through the service container.
 * They undo that in a finally block. Find walks the control tree to reach child controls the views
 * do not expose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;
using Xunit;

namespace Tests.Returns
{
    [Collection("ConfigManager")]
    public class FormsViewsTests
    {
        /// <summary>
        /// A depth-first search. It checks each child and then that child's subtree before moving
        /// to the next sibling, and returns the first control of type T, or null if there is none.
        /// </summary>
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
            // The accessor carries the address of the form the view should host.
            var hosted = new CoreFormsViewControlAccessor { FormAddress = "US1040PER$F1040$1" };
            using (var host = new Form())
            {
                var view = new FormView(hosted) { Dock = DockStyle.Fill };
                host.Controls.Add(view);
                // Showing the form and pumping messages lets the view create and parent the
                // engine's control before it is inspected.
                host.Show();
                Application.DoEvents();

                // The engine's control sits two levels below the view, inside an intermediate
                // container.
                Assert.Same(view, hosted.Control.Parent.Parent);
                Assert.Equal(100, hosted.ScalingFactor);
                // FormScale 2 asks for 2 percent, which is below the 5 percent floor, so the
                // scaling factor becomes 5.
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
            // Only this template is Internal, so it alone is listed. The item text F1040 matches
            // the end of its Id, not its ShortName.
            var hidden = new ContainerTemplate { Id = "US1040PER$F1040", ShortName = "1040", LongName = "Form 1040", Internal = true };
            templates.Templates.Add(hidden);
            templates.Templates.Add(new ContainerTemplate { Id = "US1040PER$W2", ShortName = "W-2", LongName = "Wages", Internal = false });
            var copies = new ContainerCopyList { Parent = new GroupCopy { Template = formSet } };
            var engine = new EngineDouble { ActiveTaxReturnProject = new TaxReturnProject(), ActiveRuntime = new TaxRuntime { Id = "runtime" } };
            engine.ContainerTemplates.Add(templates);
            engine.ContainerCopies.Add(copies);

            FormsDisplayEventArgs shown = null;
            // Plays the host's part. When asked to show a template, it records the request and
            // adds a copy to the double's copy list, which is what the dialog then finds and
            // returns.
            EventHandler showForm = (s, e) =>
            {
                shown = (FormsDisplayEventArgs)e;
                copies.Containers.Add(new ContainerCopy { Address = "US1040PER$F1040$1", LongName = "Form 1040" });
            };
            // Answers the tax data service command with the double, so code that gets the service
            // through the mediator receives it.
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

                    // Calls the dialog's handler directly with the hidden template. This fires
                    // ShowFormAsync, and showForm above runs before the dialog looks for the new
                    // copy.
                    dialog.openView_OpenFormTemplate(null, new ContainerEventArgs(hidden, true));

                    Assert.Equal("US1040PER$F1040", shown.FormTemplateAddress);
                    Assert.Equal("US1040PER$F1040$1", dialog.Copy.Address);
                    // Opening a form from this dialog also sets UseLegacyPopup and hides the
                    // dialog.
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
        // The start opens the itemization popup the engine asks for as a dialog: it hosts the
        // engine's form control at the field's address, and its Close button closes it and
        // disposes that control.
        [Fact]
        public void ItemizationViewHostsTheEnginesFieldAndClosesIt()
        {
            // The view must pass this address unchanged to the control it hosts.
            var request = new ItemizationDisplayEventArgs { FormAddress = "US1040PER$F1040$2$0", FieldIndex = 2, ElementIndex = 0 };
            Control hosted = null;
            string shown = null;
            using (var view = new ItemizationView(null, request))
            using (var closer = new Timer { Interval = 200 })
            {
                // ShowDialog blocks until the dialog closes, so the inspection and the Close click
                // run from a timer tick inside the dialog's message loop. The timer is stopped
                // first so the tick runs only once.
                closer.Tick += (s, e) =>
                {
                    closer.Stop();
                    hosted = view.Controls.Find("myFormPanel", true)[0].Controls[0];
                    // The hosted control is held only as Control, so its FormAddress is read
                    // through reflection.
                    shown = (string)hosted.GetType().GetProperty("FormAddress").GetValue(hosted);
                    ((Button)view.Controls.Find("myCloseButton", true)[0]).PerformClick();
                };
                closer.Start();
                view.ShowDialog();
            }

            Assert.Equal("US1040PER$F1040$2$0", shown);
            // Closing must dispose the hosted control, not just hide it.
            Assert.True(hosted.IsDisposed);
        }

        // The forms panel's Add button opens the add-form dialog through the host's dialog
        // command; it lists the form set's visible templates, and adding the chosen one asks the
        // panel's presenter to show that template.
        [Fact]
        public void AddFormDialogListsTheTemplatesAndShowsTheChosenOne()
        {
            var formSet = new GroupTemplate { Id = "US1040PER", Title = "Federal" };
            var templates = new ContainerTemplateList { Parent = formSet };
            templates.Templates.Add(new ContainerTemplate { Id = "US1040PER$F1040", ShortName = "1040", LongName = "Form 1040", Internal = true });
            templates.Templates.Add(new ContainerTemplate { Id = "US1040PER$W2", ShortName = "W-2", LongName = "Wages", Internal = false });
            var engine = new EngineDouble { ActiveTaxReturnProject = new TaxReturnProject(), ActiveRuntime = new TaxRuntime { Id = "runtime" } };
            engine.ContainerTemplates.Add(templates);
            var listed = new List<string>();
            CommandHandler tdm = (s, e) => engine;
            // Answers the dialog command. The sender is the proxy, whose private myDialog field
            // holds the add-form dialog; the handler drives that dialog and returns OK as the
            // command's result.
            CommandHandler dialogs = (s, e) =>
            {
                // The proxy's own Show reaches for the WPF owner window, which Mono lacks: the
                // form it holds is shown here instead.
                var dialog = (AddFormToReturnDialog)s.GetType().GetField("myDialog", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(s);
                dialog.Show();
                Application.DoEvents();
                TreeView tree = Find<TreeView>(dialog);
                // Top-level nodes are form sets and their children are templates, recorded as
                // parent/child text. Only the non-internal W-2 template appears.
                listed.AddRange(tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>().Select(c => n.Text + "/" + c.Text)));
                Control add = dialog.Controls.Find("myAddFormButton", true)[0];
                // The Add button stays disabled until a template node is selected.
                Assert.False(add.Enabled);
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                Assert.True(add.Enabled);
                ((Button)add).PerformClick();
                return DialogResult.OK;
            };
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", tdm);
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialogs);
            try
            {
                using (var panel = new OpenFormsView())
                {
                    FormsDisplayEventArgs shown = null;
                    // The chosen template's address surfaces through the presenter's ShowForm
                    // event.
                    panel.Presenter.ShowForm += (s, e) => shown = e;
                    // The dialog command runs within this call, so listed and shown are filled by
                    // the time the assertions run.
                    panel.ShowAddFormDialog();

                    Assert.Equal(new[] { "Federal/W-2 Wages" }, listed);
                    Assert.Equal("US1040PER$W2", shown.FormTemplateAddress);
                }
            }
            finally
            {
                ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", tdm);
                ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialogs);
            }
        }

        // The tax summary lists the return's amounts as currency, with the refund line when
        // nothing is due, and names the taxpayer in its title.
        [Fact]
        public void TaxSummaryListsTheReturnsAmounts()
        {
            // The amounts are doubles and are shown in currency format with two decimals, so
            // 1233.5 becomes $1,233.50.
            var data = new TaxSummaryData { Name = "John Smith", TotalIncome = 52000, AdjustedGrossIncome = 52000, TotalTax = 4100.5, TotalPayments = 5334, Refund = 1233.5 };
            using (var summary = new TaxSummary(data))
            {
                summary.Show();
                Application.DoEvents();
                // Rows become a label-to-text map that skips the grid's blank new row.
                // ToDictionary would throw if two rows shared a label.
                var rows = Find<DataGridView>(summary).Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).ToDictionary(r => (string)r.Cells[0].Value, r => (string)r.Cells[1].Value);

                Assert.Equal("Tax Summary for John Smith", summary.Text);
                Assert.Equal("$52,000.00", rows["Total Income:"]);
                Assert.Equal("$1,233.50", rows["Refund:"]);
                Assert.False(rows.ContainsKey("Balance due:"));
            }
        }

        // The new-return dialog lists the engine's form sets through the return presenter, with
        // their tax year and version, and a single form set is taken at once.
        [Fact]
        public void SelectGroupTemplateDialogListsTheEnginesFormSets()
        {
            // TaxYear and Version are shown joined by a dot, as 23.2.
            var formSet = new GroupTemplate { Id = "US1040PER", LongName = "Federal 1040", TaxYear = "23", Version = "2" };
            var engine = new EngineDouble { ActiveRuntime = new TaxRuntime { Id = "runtime" } };
            engine.Templates.Add(formSet);
            // The current registration is saved so the finally block can restore it.
            ITaxDataModelService previous = Ioc.TryResolve<ITaxDataModelService>();
            Ioc.Register<ITaxDataModelService>(engine);
            try
            {
                using (var dialog = new SelectGroupTemplateDialog(new TaxReturnPresenter()))
                {
                    dialog.Show();
                    Application.DoEvents();
                    // Assert.Single confirms that one form set gives exactly one list item and
                    // returns it.
                    var item = (ListViewItem)Assert.Single(dialog.InternalTemplateList.Items.Cast<object>());

                    Assert.Equal(new[] { "Federal 1040", "23.2" }, item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(i => i.Text));
                    // With only one form set, it is taken as the choice without any click, so both
                    // Template and SelectedItem are already set.
                    Assert.Same(formSet, dialog.Template);
                    Assert.Same(formSet, dialog.SelectedItem);
                }
            }
            finally
            {
                Ioc.Register(previous);
            }
        }
    }
}
