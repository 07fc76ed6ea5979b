// Stand-in for Infragistics.Win.UltraWinEditors.UltraComboEditor: a WinForms ComboBox whose items are value-list items and whose Value is the chosen item's data value.
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraComboEditor : ComboBox, ISupportInitialize
    {
        public new DropDownStyle DropDownStyle
        {
            get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? DropDownStyle.DropDownList : DropDownStyle.DropDown; }
            set { base.DropDownStyle = value == DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        /// <summary>The data value of the chosen item, or the text typed when no item is chosen.</summary>
        public object Value
        {
            get
            {
                ValueListItem item = SelectedItem as ValueListItem;
                return item != null ? item.DataValue : Text;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
