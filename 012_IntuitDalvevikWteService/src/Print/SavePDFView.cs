/*
 * Shows a dialog for choosing which forms to save as a PDF, backed by an IPrintPresenter that
 * supplies the data and does the work. The left tree lists the presenter's form sets as option
 * buttons, and checking one sets the presenter's SelectedFormSetNode. The right tree is rebuilt
 * whenever the presenter reports a SelectedFormSet property change, and it lists each document
 * group with its copies as check boxes. Each check change rebuilds a PrintRequestContext from the
 * right tree and sends it to the presenter for a page estimate, which comes back as another
 * property change and fills the page label. Preview and Save send the same kind of context to the
 * presenter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win.UltraWinTree;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

using Intuit.Dalvevik.Map.UI.WinForm;

using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.Print
{
    public partial class SavePDFView : Form
    {
        /// <summary>
        /// Appended to the display name of a copy whose Done flag is false.
        /// </summary>
        private const string NOT_DONE_TEXT = " (Not Done)";

        private IPrintPresenter myPresenter;

        public IPrintPresenter PrintViewPresenter
        {
            get { return myPresenter; }
        }

        private bool myIsFileableOnly;
        /// <summary>
        /// The form set to preselect in the left tree; TaxReturn also hides every other set.
        /// </summary>
        private PrintBundle mySelectedFormset;
        /// <summary>
        /// Copied into SavePDFFileView when saving.
        /// </summary>
        private bool myShowPDF;

        /// <summary>
        /// With no arguments, a new PrintPresenter is used, the set is not fileable-only, and
        /// AllPrintForms is passed as the selection, so nothing extra gets preselected.
        /// </summary>
        public SavePDFView() :  this(new PrintPresenter(), false, PrintBundle.AllPrintForms) { }
        public SavePDFView(bool fileableOnly, PrintBundle selection) : this(new PrintPresenter(), fileableOnly, selection) { }
        public SavePDFView(IPrintPresenter presenter, bool fileableOnly, PrintBundle selection)
        {
            myIsFileableOnly = fileableOnly;
            mySelectedFormset = selection;
            myPresenter = presenter;
            // Controls must exist before the presenter subscription below, because that handler
            // writes to them.
            InitializeComponent();
            myPresenter.PropertyChanged += new PropertyChangedEventHandler(Presenter_PropertyChanged);
        }

        void Form1_Load(object sender, EventArgs e)
        {
            // The left tree goes first, because checking a node there sets SelectedFormSetNode,
            // and the right tree reads that value.
            PopulateItemsToPrintList();
            // Copies are disabled when the form set cannot be modified, and this keeps their text
            // black.
            whatWillPrintTree.Override.NodeAppearance.ForeColorDisabled = System.Drawing.Color.Black;
            PopulateWhatWillPrintList();
        }

        #region print tree
        private void PopulateWhatWillPrintList()
        {
            whatWillPrintTree.Nodes.Clear();
            SetWhatWillPrint();
            whatWillPrintTree.ExpandAll();
        }

        /// <summary>
        /// Reads CanUserModify from the presenter's SelectedFormSetNode, so a form set must already
        /// be selected. In read-only mode each group starts checked and shows no child check boxes,
        /// so it prints whole. Otherwise each group starts unchecked and its copies get plain check
        /// boxes.
        /// </summary>
        private void SetWhatWillPrint()
        {
            bool canModify = myPresenter.SelectedFormSetNode.CanUserModify;
            bool filter = myPresenter.FilterFormSet;

            foreach (ContainerCopyList containerList in myPresenter.DocumentNodes)
            {
                // When FilterFormSet is on, a group is shown only if the presenter matches its
                // parent against the core form set.
                if (!filter || myPresenter.CompareWithPrintFormSetFromCore(containerList.Parent))
                {
                    UltraTreeNode nParent = new UltraTreeNode(containerList.Parent.Template.ShortName);
                    nParent.Tag = containerList.Parent;
                    // The node is fetched again by the key AddNodeToCollection returns, because
                    // that key may have been changed to be unique.
                    nParent = whatWillPrintTree.Nodes[AddNodeToCollection(nParent, whatWillPrintTree.Nodes)];

                    foreach (ContainerCopy container in containerList.Containers)
                    {
                        string longName = container.LongName.Trim();
                        if (!container.Done)
                        {
                            longName += NOT_DONE_TEXT;
                        }
                        // The child key carries the parent key as a prefix, so identical copy
                        // names under different groups do not collide.
                        UltraTreeNode nChild = new UltraTreeNode(nParent.Key + "-" + longName, longName);
                        nChild.Tag = container;
                        nChild.Enabled = canModify;
                        AddNodeToCollection(nChild, nParent.Nodes);
                    }

                    if (!canModify)
                    {
                        nParent.CheckedState = CheckState.Checked;
                        nParent.Nodes.Override.NodeStyle = NodeStyle.Standard;
                    }
                    else
                    {
                        nParent.CheckedState = CheckState.Unchecked;
                        nParent.Nodes.Override.NodeStyle = NodeStyle.CheckBox;
                    }
                }
            }
            
            SetEstimatedPageCount();
        }

        /// <summary>
        /// Adds the node under a unique key and returns that key. If "W-2" and "W-2 (1)" are taken,
        /// the counter reaches 2 and the node is added as "W-2 (2)".
        /// </summary>
        private string AddNodeToCollection(UltraTreeNode n, TreeNodesCollection c)
        {
            if (c.Exists(n.Key))
            {
                uint counter = 1;
                while (c.Exists(string.Format("{0} ({1})", n.Key, counter)))
                {
                    counter++;
                }
                n.Key = string.Format("{0} ({1})", n.Key, counter);
            }
            c.Add(n);
            return n.Key;
        }

        private PrintRequestContext CreateRequestContext()
        {
            // Built fresh on each call, so the estimate, preview and save always reflect the
            // current checks.
            PrintRequestContext ctx = new PrintRequestContext();
            ctx.PrintList = GetContainerCopyList();
            ctx.NumCopies = 1; // not currently user selectable, therefore defaulting this to 1 copy.
            if (myPresenter.SelectedFormSetNode != null)
            {
                ctx.SelectedFormSet = myPresenter.SelectedFormSetNode.SetID;
                ctx.HasMiniWorksheets = myPresenter.SelectedFormSetNode.HasMiniWorksheets;
            }
            else
            {
                // With no form set selected, the context falls back to AllPrintForms and no mini
                // worksheets.
                ctx.SelectedFormSet = PrintBundle.AllPrintForms;
                ctx.HasMiniWorksheets = false;
            }
            return ctx;
        }


        /// <summary>
        /// A group whose node is unchecked is left out entirely, and a checked or indeterminate
        /// group is included. When the user may modify, only its checked copies are added;
        /// otherwise every copy is added, because children then have no check boxes.
        /// </summary>
        private List<ContainerCopyList> GetContainerCopyList()
        {
            List<ContainerCopyList> printListCollection = new List<ContainerCopyList>();
            
            foreach (UltraTreeNode nParent in whatWillPrintTree.Nodes)
            {
                ContainerCopyList childCollection = new ContainerCopyList();
                if (nParent.CheckedState != CheckState.Unchecked)
                {
                    childCollection.Parent = (GroupCopy)nParent.Tag;
                    if (myPresenter.SelectedFormSetNode.CanUserModify)
                    {
                        foreach (UltraTreeNode nChild in nParent.Nodes)
                        {
                            if (nChild.CheckedState == CheckState.Checked)
                            {
                                childCollection.Containers.Add((ContainerCopy)nChild.Tag);
                            }
                        }
                    }
                    else
                    {
                        foreach (UltraTreeNode nChild in nParent.Nodes)
                        {
                            childCollection.Containers.Add((ContainerCopy)nChild.Tag);
                        }
                    }
                    
                    printListCollection.Add(childCollection);
                }
            }
            return printListCollection;
        }
        #endregion

        #region items to print tree

        private void PopulateItemsToPrintList()
        {
            itemsToPrintTree.Nodes.Clear();
            SetItemsToPrint();
            itemsToPrintTree.ExpandAll();

            // The search stops at the first match: a child of a group node, or a top-level leaf
            // whose SetID equals the requested set. Checking it runs itemsToPrintTree_AfterCheck,
            // which selects that set in the presenter.
            if (mySelectedFormset != PrintBundle.AllPrintForms)
            {
                bool found = false;
                foreach (UltraTreeNode node in itemsToPrintTree.Nodes)
                {
                    if (node.HasNodes)
                    {
                        foreach (UltraTreeNode child in node.Nodes)
                        {
                            if (mySelectedFormset == ((FormSetNode)child.Tag).SetID)
                            {
                                child.CheckedState = CheckState.Checked;
                                found = true;
                                break;
                            }
                        }
                    }
                    else if (mySelectedFormset == ((FormSetNode)node.Tag).SetID)
                    {
                        node.CheckedState = CheckState.Checked;
                        break;
                    }

                    if (found)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A leaf for AllPrintForms is disabled, and a leaf for AllSaveAsPDFForms starts checked.
        /// </summary>
        private void SetItemsToPrint()
        {
            bool anyChecked = false;
            foreach (FormSetNode set in myPresenter.FormSetNodes)
            {
                UltraTreeNode newNode = new UltraTreeNode(set.Description);
                newNode.Tag = set;
                foreach (FormSetNode child in set.Children)
                {
                    UltraTreeNode childNode = new UltraTreeNode(child.Description);
                    childNode.Tag = child;
                    newNode.Nodes.Add(childNode);
                }
                // Nodes.Add returns the index, and the node is read back from the tree at that
                // index.
                int index = itemsToPrintTree.Nodes.Add(newNode);
                newNode = itemsToPrintTree.Nodes[index];
                if(newNode.Nodes.Count == 0)
                {
                    if (set.SetID == PrintBundle.AllPrintForms)
                    {
                        newNode.Enabled = false;
                    }
                    else if (set.SetID == PrintBundle.AllSaveAsPDFForms)
                    {
                        newNode.CheckedState = CheckState.Checked;
                        anyChecked = true;
                    }
                }
                if (mySelectedFormset == PrintBundle.TaxReturn)
                {
                    newNode.Visible = set.SetID == PrintBundle.TaxReturn;
                }
                // This is inside the loop, so it acts on the first pass. The first node is checked
                // unless the first set was already checked as the AllSaveAsPDFForms leaf.
                if (!anyChecked && itemsToPrintTree.Nodes.Count > 0)
                {
                    itemsToPrintTree.Nodes[0].CheckedState = CheckState.Checked;
                    anyChecked = true;
                }
            }
        }

        internal void itemsToPrintTree_BeforeCollapse(object sender, CancelableNodeEventArgs e)
        {
            //we never want to let this collapse
            e.Cancel = true;
        }

        /// <summary>
        /// Clicking a row checks it instead of selecting it, and cancelling the event means no node
        /// ever shows as selected.
        /// </summary>
        internal void itemsToPrintTree_BeforeSelect(object sender, BeforeSelectEventArgs e)
        {
            foreach (UltraTreeNode node in e.NewSelections)
            {
                node.CheckedState = CheckState.Checked;
            }
            e.Cancel = true;
        }

        /// <summary>
        /// Unchecks are ignored, because the option-button style already clears the node that lost
        /// the check. A top-level node clears the children of every other group. If none of its own
        /// children is checked, it checks its first child, which re-enters here through the child
        /// branch; a leaf instead becomes the selected set. A child first makes sure its parent is
        /// checked. That re-entry finds this child already checked and stops, and then the child
        /// becomes the selected set.
        /// </summary>
        internal void itemsToPrintTree_AfterCheck(object sender, NodeEventArgs e)
        {
            if (e.TreeNode.CheckedState == CheckState.Unchecked)
            {
                return;
            }

            if (itemsToPrintTree.Nodes.Contains(e.TreeNode))
            {
                foreach (UltraTreeNode n in itemsToPrintTree.Nodes)
                {
                    if (n != e.TreeNode)
                    {
                        foreach (UltraTreeNode c in n.Nodes)
                        {
                            c.CheckedState = CheckState.Unchecked;
                        }
                    }
                }

                bool dirty = false;
                foreach (UltraTreeNode child in e.TreeNode.Nodes)
                {
                    dirty = dirty || (child.CheckedState == CheckState.Checked);
                }

                if (!dirty)
                {
                    if (e.TreeNode.HasNodes)
                    {
                        e.TreeNode.Nodes[0].CheckedState = CheckState.Checked;
                    }
                    else
                    {
                        myPresenter.SelectedFormSetNode = (FormSetNode)e.TreeNode.Tag;
                    }
                }
            }
            else
            {
                if (e.TreeNode.Parent.CheckedState == CheckState.Unchecked)
                {
                    e.TreeNode.Parent.CheckedState = CheckState.Checked;
                }
                myPresenter.SelectedFormSetNode = (FormSetNode)e.TreeNode.Tag;
            }
        }

        #endregion

        private void whatWillPrintTree_AfterCheck(object sender, NodeEventArgs e)
        {
            // In read-only mode only the group check matters. Cycling a tri-state parent into
            // Indeterminate is turned into Unchecked, and that runs this handler once more.
            if (!myPresenter.SelectedFormSetNode.CanUserModify)
            {
                if (e.TreeNode.CheckedState == CheckState.Indeterminate)
                {
                    e.TreeNode.CheckedState = CheckState.Unchecked;
                }
                SetEstimatedPageCount();
                return;
            }

            if (whatWillPrintTree.Nodes.Contains(e.TreeNode))
            {
                // Setting children below re-enters this handler for each child, but their state
                // then matches the parent's, so the child branch does nothing.
                switch (e.TreeNode.CheckedState)
                {
                    case CheckState.Checked:

                        foreach (UltraTreeNode n in e.TreeNode.Nodes)
                        {
                            n.CheckedState = CheckState.Checked;
                        }
                        SetEstimatedPageCount();
                        break;
                    // Indeterminate with every child checked means the user cycled on from
                    // Checked, so it moves to Unchecked. Mixed children mean it was set from the
                    // child branch and stays as it is.
                    case CheckState.Indeterminate:

                        if (e.TreeNode.HasNodes)
                        {
                            bool allChecked = true;
                            foreach (UltraTreeNode n in e.TreeNode.Nodes)
                            {
                                allChecked = allChecked && n.CheckedState == CheckState.Checked;
                            }
                            if (allChecked)
                            {
                                e.TreeNode.CheckedState = CheckState.Unchecked;
                            }
                        }
                        else
                        {
                            e.TreeNode.CheckedState = CheckState.Unchecked;
                        }
                        break;
                    case CheckState.Unchecked:

                        foreach (UltraTreeNode n in e.TreeNode.Nodes)
                        {
                            n.CheckedState = CheckState.Unchecked;
                        }
                        SetEstimatedPageCount();
                        break;
                }
            }
            else if (whatWillPrintTree.Nodes.Contains(e.TreeNode.Parent))
            {
                // Example: three copies are checked and the user unchecks one. A checked sibling
                // remains, so the parent becomes Indeterminate. When the last one is unchecked, no
                // checked sibling is left, so the parent takes Unchecked, which clears all
                // children and updates the estimate.
                if (e.TreeNode.Parent.CheckedState != e.TreeNode.CheckedState)
                {
                    if (HasSiblingWithState(e.TreeNode, e.TreeNode.CheckedState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked))
                    {
                        e.TreeNode.Parent.CheckedState = CheckState.Indeterminate;
                        SetEstimatedPageCount();
                    }
                    else
                    {
                        e.TreeNode.Parent.CheckedState = e.TreeNode.CheckedState;
                    }
                }
            }
        }

        /// <summary>
        /// Compares only against the other children of the same parent, never against the node
        /// itself.
        /// </summary>
        private static bool HasSiblingWithState(UltraTreeNode node, CheckState state)
        {
            foreach (UltraTreeNode checkNode in node.Parent.Nodes)
            {
                if (checkNode != node && checkNode.CheckedState == state)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Property names arrive fully qualified, and any other name is ignored.
        /// </summary>
        internal void Presenter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Intuit.Dalvevik.Wte.Service.Print.PrintPresenter.SelectedFormSet":
                    
                    PopulateWhatWillPrintList();
                    
                    break;
                case "Intuit.Dalvevik.Wte.Service.Print.PrintPresenter.EstimatedPageCount":
                    
                    // The label shows the one-copy estimate; NumCopies is always 1 in the request
                    // context.
                    estimatedPagesCount.Text = myPresenter.EstimatedOneCopyPageCount.ToString();
                    
                    break;
            }
        }

        internal void helpButton_Click(object sender, EventArgs e)
        {
            myPresenter.OnHelpClick();
        }

        internal void cancelButton_Click(object sender, EventArgs e)
        {
            // The cancel button also carries DialogResult.Cancel and is the form's CancelButton,
            // so Esc reaches here too.
            Close();
        }

        private void SetEstimatedPageCount()
        {
            myPresenter.UpdatePageCountEstimate(CreateRequestContext());
        }

        internal void previewButton_Click(object sender, EventArgs e)
        {
            myPresenter.OnPreviewClick(CreateRequestContext());
        }

        /// <summary>
        /// The Save button's handler. The context is captured before the dialog opens, so changes
        /// made afterward are not included.
        /// </summary>
        internal void printButton_Click(object sender, EventArgs e)
        {
            PrintRequestContext ctx = CreateRequestContext();
            SaveFileDialog dlg = new SaveFileDialog();

            dlg.Filter = "pdf files (*.pdf)|*.pdf";
            dlg.RestoreDirectory = true;
            dlg.InitialDirectory = myPresenter.DefaultSaveDir;
            dlg.FileName = myPresenter.DefaultSaveName;

            // The save dialog is not shown directly. It is wrapped and published as a DialogPrompt
            // command, and the result comes back as an object.
            CommonDialogPromptProxy proxy = new CommonDialogPromptProxy(dlg); 

            object promptResult = Intuit.Dalvevik.Wte.Kernel.ServiceMediator.CommandMediator.
                Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", proxy, new EventArgs());

            // A null result or anything other than OK leaves the form open without saving. A
            // non-null result must be a boxed DialogResult for the cast to succeed.
            if (promptResult != null && DialogResult.OK == (DialogResult)promptResult)
            {
                ctx.SavePDFFileName = dlg.FileName;
                ctx.SavePDFFileView = myShowPDF;
                bool success = myPresenter.OnSavePDF(ctx);
                // The form closes only when the presenter reports success; on failure it stays
                // open so the user can try again.
                if(success)
                {
                    Dispose();
                    Close();
                }
            }
        }

        private void ultraToolbarsManager1_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
        {
            // Only the Help tool is handled here; the Check Selection and Uncheck Selection
            // mini-toolbar tools fall through.
            switch (e.Tool.Key)
            {
                case "Help":
                    myPresenter.OnHelpClick();
                    break;
            }
        }

        private void whatWillPrintTree_MouseClick(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Right)
            {
                // The menu is enabled if at least one selected node shows a check box. In
                // read-only mode the children use the standard style, so only a selected parent
                // enables it.
                bool enableChecks = false;
                foreach (UltraTreeNode node in whatWillPrintTree.SelectedNodes)
                {
                    enableChecks = enableChecks || node.NodeStyleResolved == NodeStyle.CheckBoxTriState || node.NodeStyleResolved == NodeStyle.CheckBox;
                    if (enableChecks) break;
                }
                checkContextMenu.Enabled = enableChecks;
                checkContextMenu.Show(whatWillPrintTree, e.X, e.Y);
            }
        }

        internal void checkSelectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetSelectedCheckState(CheckState.Checked);
        }

        internal void uncheckSelectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetSelectedCheckState(CheckState.Unchecked);
        }

        /// <summary>
        /// Each assignment raises whatWillPrintTree_AfterCheck, so checking a parent also checks
        /// its children and updates the estimate.
        /// </summary>
        private void SetSelectedCheckState(CheckState checkState)
        {
            foreach (UltraTreeNode node in whatWillPrintTree.SelectedNodes)
            {
                node.CheckedState = checkState;
            }
        }
    }
}
