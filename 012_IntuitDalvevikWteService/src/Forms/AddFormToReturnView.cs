using System;
using System.ComponentModel;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Lists the forms the user may add to the return, one branch per form set, from the forms
    /// panel's presenter. A form chosen in the tree is the template to create.
    /// </summary>
    public class AddFormToReturnView : UserControl, INotifyPropertyChanged
    {
        private readonly TreeView myTree;
        private OpenFormsPresenter myPresenter;

        public AddFormToReturnView()
        {
            myTree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, Name = "myTemplateTree" };
            myTree.AfterSelect += (sender, e) => PropertyChanged(this, new PropertyChangedEventArgs("ValidTemplateSelected"));
            Controls.Add(myTree);
        }

        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };

        /// <summary>The template of the form chosen, or null while a form set or nothing is chosen.</summary>
        public ContainerTemplate SelectedContainerTemplate
        {
            get { return myTree.SelectedNode == null ? null : myTree.SelectedNode.Tag as ContainerTemplate; }
        }

        public bool ValidTemplateSelected
        {
            get { return SelectedContainerTemplate != null; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignMode)
            {
                return;
            }

            myPresenter = new OpenFormsPresenter();
            myTree.BeginUpdate();
            myTree.Nodes.Clear();
            foreach (ContainerTemplateList list in myPresenter.Items)
            {
                TreeNode formSet = myTree.Nodes.Add(list.Parent.Id, list.Parent.Title ?? list.Parent.Id);
                foreach (ContainerTemplate template in list.Templates)
                {
                    if (!template.Internal)
                    {
                        formSet.Nodes.Add(template.Id, template.ShortName + " " + template.LongName).Tag = template;
                    }
                }
            }

            myTree.ExpandAll();
            myTree.EndUpdate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && myPresenter != null)
            {
                myPresenter.Dispose();
                myPresenter = null;
            }

            base.Dispose(disposing);
        }
    }
}
