/*
 * Carries a table index and a row index; the add-row command sets the row index to the current row
 * count plus one.
 */
using System;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class DltInteractionEventArgs : EventArgs
    {
        public DltInteractionEventArgs(int tableIndex, int rowIndex)
        {
            TableIndex = tableIndex;
            RowIndex = rowIndex;
        }

        public int TableIndex
        {
            get;
            set;
        }

        public int RowIndex
        {
            get;
            set;
        }
    }
}
