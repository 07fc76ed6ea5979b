// Stand-in for Infragistics.Win.UltraWinListView: UltraListView over the WinForms ListView in details view, with its columns, item selection and double-click events.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinListView
{
    public enum AutoFitColumns
    {
        None,
        ResizeAllColumns
    }

    public enum SelectionType
    {
        Default,
        None,
        Single,
        Extended
    }

    public enum UltraListViewStyle
    {
        Details,
        List,
        Icons
    }

    public delegate void ItemSelectionChangedEventHandler(object sender, ItemSelectionChangedEventArgs e);

    public delegate void ItemDoubleClickEventHandler(object sender, ItemDoubleClickEventArgs e);

    public class ItemSelectionChangedEventArgs : EventArgs
    {
    }

    public class ItemDoubleClickEventArgs : EventArgs
    {
        public ItemDoubleClickEventArgs(UltraListViewItem item)
        {
            Item = item;
        }

        public UltraListViewItem Item { get; private set; }
    }

    /// <summary>An item: its value in the main column and one value per sub-item column.</summary>
    public class UltraListViewItem : ListViewItem
    {
        public UltraListViewItem(object value, object[] subItemValues)
            : base(new[] { Convert.ToString(value) }.Concat((subItemValues ?? new object[0]).Select(v => Convert.ToString(v))).ToArray())
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    public class UltraListViewMainColumn
    {
        public string Text { get; set; }
    }

    public class UltraListViewSubItemColumn
    {
        public UltraListViewSubItemColumn(string key)
        {
            Key = key;
        }

        public string Key { get; set; }
        public string Text { get; set; }
    }

    public class UltraListViewSubItemColumnsCollection : System.Collections.ObjectModel.Collection<UltraListViewSubItemColumn>
    {
        public void AddRange(UltraListViewSubItemColumn[] columns)
        {
            foreach (UltraListViewSubItemColumn column in columns)
            {
                Add(column);
            }
        }
    }

    public class UltraListViewItemSettings
    {
        public DefaultableBoolean AllowEdit { get; set; }
        public Image DefaultImage { get; set; }
        public SelectionType SelectionType { get; set; }
    }

    public class UltraListViewDetailsSettings
    {
        public AutoFitColumns AutoFitColumns { get; set; }
        public bool FullRowSelect { get; set; } = true;
    }

    /// <summary>The items of a list view.</summary>
    public class UltraListViewItemsCollection : IEnumerable
    {
        private readonly ListView.ListViewItemCollection myItems;

        internal UltraListViewItemsCollection(ListView.ListViewItemCollection items)
        {
            myItems = items;
        }

        public int Count
        {
            get { return myItems.Count; }
        }

        public UltraListViewItem this[int index]
        {
            get { return (UltraListViewItem)myItems[index]; }
        }

        public void Add(UltraListViewItem item)
        {
            myItems.Add(item);
        }

        public void Clear()
        {
            myItems.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return myItems.GetEnumerator();
        }
    }

    /// <summary>The selected items; adding an item selects it.</summary>
    public class UltraListViewSelectedItemsCollection : IEnumerable
    {
        private readonly UltraListView myOwner;

        internal UltraListViewSelectedItemsCollection(UltraListView owner)
        {
            myOwner = owner;
        }

        public int Count
        {
            get { return myOwner.BaseSelectedItems.Count; }
        }

        public UltraListViewItem this[int index]
        {
            get { return (UltraListViewItem)myOwner.BaseSelectedItems[index]; }
        }

        public void Add(UltraListViewItem item)
        {
            if (!myOwner.MultiSelect)
            {
                Clear();
            }

            item.Selected = true;
        }

        public void Clear()
        {
            foreach (ListViewItem item in myOwner.BaseSelectedItems.Cast<ListViewItem>().ToList())
            {
                item.Selected = false;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return myOwner.BaseSelectedItems.GetEnumerator();
        }
    }

    public class UltraListView : ListView, ISupportInitialize
    {
        public UltraListView()
        {
            base.View = System.Windows.Forms.View.Details;
            HideSelection = false;
            SelectedItems = new UltraListViewSelectedItemsCollection(this);
            Items = new UltraListViewItemsCollection(base.Items);
        }

        public new event ItemSelectionChangedEventHandler ItemSelectionChanged;
        public event ItemDoubleClickEventHandler ItemDoubleClick;

        /// <summary>
        /// Only SelectionType is read from these settings; AllowEdit and DefaultImage are stored
        /// but have no effect in this stub, unlike UltraListView, where they control in-place
        /// editing and the image shown for items.
        /// </summary>
        public UltraListViewItemSettings ItemSettings { get; } = new UltraListViewItemSettings();
        public UltraListViewMainColumn MainColumn { get; } = new UltraListViewMainColumn();
        public UltraListViewSubItemColumnsCollection SubItemColumns { get; } = new UltraListViewSubItemColumnsCollection();
        public UltraListViewDetailsSettings ViewSettingsDetails { get; } = new UltraListViewDetailsSettings();
        public new UltraListViewSelectedItemsCollection SelectedItems { get; private set; }
        public new UltraListViewItemsCollection Items { get; private set; }

        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public new UltraListViewStyle View
        {
            get { return base.View == System.Windows.Forms.View.List ? UltraListViewStyle.List : base.View == System.Windows.Forms.View.LargeIcon ? UltraListViewStyle.Icons : UltraListViewStyle.Details; }
            set { base.View = value == UltraListViewStyle.List ? System.Windows.Forms.View.List : value == UltraListViewStyle.Icons ? System.Windows.Forms.View.LargeIcon : System.Windows.Forms.View.Details; }
        }

        internal SelectedListViewItemCollection BaseSelectedItems
        {
            get { return base.SelectedItems; }
        }

        public void BeginInit()
        {
        }

        /// <summary>Makes the columns: the main column, then one per sub-item column.</summary>
        public void EndInit()
        {
            // Only Extended allows several selected items; None is treated like Single and still
            // lets the user select a row, whereas the real SelectionType None turns item selection
            // off.
            MultiSelect = ItemSettings.SelectionType == SelectionType.Extended;
            FullRowSelect = ViewSettingsDetails.FullRowSelect;
            Columns.Clear();
            Columns.Add(MainColumn.Text);
            foreach (UltraListViewSubItemColumn column in SubItemColumns)
            {
                Columns.Add(column.Key, column.Text);
            }

            FitColumns();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            FitColumns();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            ItemSelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs());
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            UltraListViewItem item = (FocusedItem ?? (base.SelectedItems.Count > 0 ? base.SelectedItems[0] : null)) as UltraListViewItem;
            if (item != null)
            {
                ItemDoubleClick?.Invoke(this, new ItemDoubleClickEventArgs(item));
            }
        }

        private void FitColumns()
        {
            if (ViewSettingsDetails.AutoFitColumns == AutoFitColumns.ResizeAllColumns && Columns.Count > 0)
            {
                int width = Math.Max(ClientSize.Width / Columns.Count, 20);
                foreach (ColumnHeader header in Columns)
                {
                    header.Width = width;
                }
            }
        }
    }
}
