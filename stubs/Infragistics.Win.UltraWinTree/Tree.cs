// Stand-in for Infragistics.Win.UltraWinTree: UltraTree over the WinForms TreeView, with keyed nodes, tri-state check states and the suite's node events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    public enum NodeConnectorStyle
    {
        Default,
        None,
        Dotted,
        Solid
    }

    public enum NodeStyle
    {
        Default,
        Standard,
        CheckBox,
        CheckBoxTriState,
        OptionButton
    }

    public enum ScrollBounds
    {
        ScrollToLastItem,
        ScrollToFill
    }

    public enum SelectionBehavior
    {
        Default,
        SingleSelect,
        MultiSelect
    }

    public enum SelectType
    {
        Default,
        None,
        Single,
        Extended
    }

    public enum NodeDoubleClickAction
    {
        Default,
        None,
        ToggleExpansion
    }

    public enum Scrollbar
    {
        Default,
        Show,
        ShowIfNeeded,
        Hide
    }

    public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);

    public delegate void BeforeNodeChangedEventHandler(object sender, CancelableNodeEventArgs e);

    public delegate void BeforeNodeSelectEventHandler(object sender, BeforeSelectEventArgs e);

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(UltraTreeNode node)
        {
            TreeNode = node;
        }

        public UltraTreeNode TreeNode { get; private set; }
    }

    public class CancelableNodeEventArgs : CancelEventArgs
    {
        public CancelableNodeEventArgs(UltraTreeNode node)
        {
            TreeNode = node;
        }

        public UltraTreeNode TreeNode { get; private set; }
    }

    public class BeforeSelectEventArgs : CancelEventArgs
    {
        public BeforeSelectEventArgs(UltraTreeNode[] newSelections)
        {
            NewSelections = newSelections;
        }

        public UltraTreeNode[] NewSelections { get; private set; }
    }

    /// <summary>Settings of a tree or of a node collection.</summary>
    public class Override
    {
        public Appearance ActiveNodeAppearance { get; set; } = new Appearance();
        public DefaultableBoolean HotTracking { get; set; }
        public Appearance HotTrackingNodeAppearance { get; set; } = new Appearance();
        public Appearance NodeAppearance { get; set; } = new Appearance();
        public NodeDoubleClickAction NodeDoubleClickAction { get; set; }
        public int NodeSpacingAfter { get; set; }
        public int NodeSpacingBefore { get; set; }
        public NodeStyle NodeStyle { get; set; }
        public Appearance SelectedNodeAppearance { get; set; } = new Appearance();
        public SelectType SelectionType { get; set; }

        internal bool HasCheckBox
        {
            // OptionButton nodes get ordinary check boxes in this stub, so several siblings can be
            // checked at once, unlike UltraTree, where option-button nodes act as radio buttons.
            get { return NodeStyle == NodeStyle.CheckBox || NodeStyle == NodeStyle.CheckBoxTriState || NodeStyle == NodeStyle.OptionButton; }
        }
    }

    /// <summary>The nodes of a tree or of a node, found by index or key.</summary>
    public class TreeNodesCollection : IEnumerable
    {
        private readonly TreeNodeCollection myNodes;

        internal TreeNodesCollection(TreeNodeCollection nodes)
        {
            myNodes = nodes;
        }

        public int Count
        {
            get { return myNodes.Count; }
        }

        public Override Override { get; } = new Override();

        public UltraTreeNode this[int index]
        {
            get { return (UltraTreeNode)myNodes[index]; }
        }

        public UltraTreeNode this[string key]
        {
            get { return (UltraTreeNode)myNodes[key]; }
        }

        /// <summary>Adds a node; a key that is taken already is refused, as the suite does.</summary>
        public int Add(UltraTreeNode node)
        {
            if (!string.IsNullOrEmpty(node.Key) && Exists(node.Key))
            {
                throw new ArgumentException("Key already exists: " + node.Key);
            }

            return myNodes.Add(node);
        }

        public UltraTreeNode Add(string key, string text)
        {
            UltraTreeNode node = new UltraTreeNode(key, text);
            Add(node);
            return node;
        }

        public void Clear()
        {
            myNodes.Clear();
        }

        public bool Contains(UltraTreeNode node)
        {
            return myNodes.Contains(node);
        }

        public bool Exists(string key)
        {
            return myNodes.ContainsKey(key);
        }

        public IEnumerator GetEnumerator()
        {
            return myNodes.GetEnumerator();
        }
    }

    /// <summary>A node with a key, a check state of three values, and its own overrides.</summary>
    public class UltraTreeNode : TreeNode
    {
        private TreeNodesCollection myNodes;
        private CheckState myCheckedState;
        private bool myEnabled = true;

        public UltraTreeNode()
        {
        }

        public UltraTreeNode(string text) : this(text, text)
        {
        }

        public UltraTreeNode(string key, string text) : base(text)
        {
            Name = key;
        }

        public string Key
        {
            get { return Name; }
            set { Name = value; }
        }

        public new TreeNodesCollection Nodes
        {
            get { return myNodes ?? (myNodes = new TreeNodesCollection(base.Nodes)); }
        }

        public new UltraTreeNode Parent
        {
            get { return base.Parent as UltraTreeNode; }
        }

        public bool HasNodes
        {
            get { return base.Nodes.Count > 0; }
        }

        public Override Override { get; } = new Override();

        /// <summary>
        /// Visible is stored but never read, so a node set to false still shows, unlike UltraTree,
        /// which hides such a node.
        /// </summary>
        public bool Visible { get; set; } = true;

        public bool Enabled
        {
            get { return myEnabled; }
            set { myEnabled = value; ForeColor = value ? Color.Empty : SystemColors.GrayText; }
        }

        /// <summary>Setting a new state raises the tree's AfterCheck, also when the code sets it.</summary>
        public CheckState CheckedState
        {
            get { return myCheckedState; }
            set
            {
                if (myCheckedState == value)
                {
                    return;
                }

                myCheckedState = value;
                UltraTree tree = TreeView as UltraTree;
                if (tree != null)
                {
                    tree.SetChecked(this, value != CheckState.Unchecked);
                    tree.RaiseAfterCheck(this);
                }
                else
                {
                    Checked = value != CheckState.Unchecked;
                }
            }
        }

        internal void SetStateFromCheckBox(bool isChecked)
        {
            // A tri-state node goes from checked to indeterminate before it is unchecked.
            CheckState next = isChecked ? CheckState.Checked : CheckState.Unchecked;
            if (!isChecked && myCheckedState == CheckState.Checked && NodeStyleResolved == NodeStyle.CheckBoxTriState)
            {
                next = CheckState.Indeterminate;
            }

            CheckedState = next;
        }

        /// <summary>The node's own style, else its collection's, else the tree's.</summary>
        public NodeStyle NodeStyleResolved
        {
            get
            {
                Override owner = Parent != null ? Parent.Nodes.Override : TreeView is UltraTree ? ((UltraTree)TreeView).Nodes.Override : null;
                NodeStyle style = Override.NodeStyle != NodeStyle.Default ? Override.NodeStyle : owner != null ? owner.NodeStyle : NodeStyle.Default;
                return style != NodeStyle.Default || !(TreeView is UltraTree) ? style : ((UltraTree)TreeView).Override.NodeStyle;
            }
        }
    }

    /// <summary>The selected nodes of a tree.</summary>
    public class SelectedNodesCollection : IEnumerable
    {
        private readonly List<UltraTreeNode> myNodes;

        internal SelectedNodesCollection(IEnumerable<UltraTreeNode> nodes)
        {
            myNodes = nodes.ToList();
        }

        public int Count
        {
            get { return myNodes.Count; }
        }

        public UltraTreeNode this[int index]
        {
            get { return myNodes[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return myNodes.GetEnumerator();
        }
    }

    /// <summary>A tree view whose nodes are UltraTreeNodes; check boxes show when the override's node style has them.</summary>
    public class UltraTree : TreeView, ISupportInitialize
    {
        private TreeNodesCollection myNodes;
        private Override myOverride = new Override();
        private bool mySettingCheck;

        public new event AfterNodeChangedEventHandler AfterCheck;
        public new event BeforeNodeChangedEventHandler BeforeCollapse;
        public new event BeforeNodeSelectEventHandler BeforeSelect;

        public new TreeNodesCollection Nodes
        {
            get { return myNodes ?? (myNodes = new TreeNodesCollection(base.Nodes)); }
        }

        public Override Override
        {
            get { return myOverride; }
            set
            {
                myOverride = value ?? new Override();
                CheckBoxes = myOverride.HasCheckBox;
                myOverride.NodeAppearance.ApplyTo(this);
            }
        }

        public Appearance Appearance { get; set; } = new Appearance();
        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public DefaultableBoolean DrawsFocusRect { get; set; }
        public Color ImageTransparentColor { get; set; }
        public Color NodeConnectorColor
        {
            get { return LineColor; }
            set { LineColor = value; }
        }

        /// <summary>
        /// Solid and Dotted both just turn on the TreeView's lines, and the getter gives Dotted for
        /// both, unlike UltraTree, which draws solid and dotted connectors differently.
        /// </summary>
        public NodeConnectorStyle NodeConnectorStyle
        {
            get { return ShowLines ? NodeConnectorStyle.Dotted : NodeConnectorStyle.None; }
            set { ShowLines = value != NodeConnectorStyle.None; }
        }

        public new Scrollbar Scrollable
        {
            get { return base.Scrollable ? Scrollbar.ShowIfNeeded : Scrollbar.Hide; }
            set { base.Scrollable = value != Scrollbar.Hide; }
        }

        public ScrollBounds ScrollBounds { get; set; }
        public SelectionBehavior SelectionBehavior { get; set; }

        /// <summary>
        /// This holds at most the single TreeView.SelectedNode, even when SelectionType or
        /// SelectionBehavior ask for several, unlike UltraTree, whose extended selection can return
        /// many selected nodes.
        /// </summary>
        public SelectedNodesCollection SelectedNodes
        {
            get { return new SelectedNodesCollection(SelectedNode is UltraTreeNode ? new[] { (UltraTreeNode)SelectedNode } : new UltraTreeNode[0]); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Appearance.ApplyTo(this);
        }

        internal void SetChecked(UltraTreeNode node, bool isChecked)
        {
            mySettingCheck = true;
            try
            {
                node.Checked = isChecked;
            }
            finally
            {
                mySettingCheck = false;
            }
        }

        internal void RaiseAfterCheck(UltraTreeNode node)
        {
            AfterCheck?.Invoke(this, new NodeEventArgs(node));
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            UltraTreeNode node = e.Node as UltraTreeNode;
            if (!mySettingCheck && node != null)
            {
                if (!node.Enabled)
                {
                    SetChecked(node, node.CheckedState != CheckState.Unchecked);
                    return;
                }

                node.SetStateFromCheckBox(node.Checked);
            }
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            base.OnBeforeCollapse(e);
            if (BeforeCollapse != null && e.Node is UltraTreeNode)
            {
                CancelableNodeEventArgs args = new CancelableNodeEventArgs((UltraTreeNode)e.Node);
                BeforeCollapse(this, args);
                e.Cancel = args.Cancel;
            }
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            if (BeforeSelect != null && e.Node is UltraTreeNode)
            {
                // NewSelections always holds just the one node that is about to be selected,
                // because the underlying TreeView selects one node at a time.
                BeforeSelectEventArgs args = new BeforeSelectEventArgs(new[] { (UltraTreeNode)e.Node });
                BeforeSelect(this, args);
                e.Cancel = args.Cancel;
            }
        }
    }
}
