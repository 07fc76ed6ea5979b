/*
 * Compares two DLTRow objects by their cells in one column, for use as a non-generic IComparer.
 * Columns whose ValueTemplate key is "TextBlockTemplate" sort as text, and every other DLTColumn
 * sorts numerically. A column that is not a DLTColumn treats all rows as equal.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Map.ViewModel.DltHelperClass
{
   [Localizable(false)]
   public class SortGridItem : IComparer
   {
      public SortGridItem( GridViewColumn col, ListSortDirection direction )
      {
         myCol = col;
         myDirection = direction;
      }

      int IComparer.Compare(object x, object y)
      {
         DLTColumn col = myCol as DLTColumn;
         DLTRow row1 = x as DLTRow;
         DLTRow row2 = y as DLTRow;

         if ( col != null )
         {
            DLTGridItem item1 = row1?.FindItem( col );
            DLTGridItem item2 = row2?.FindItem( col );

            if (col.ValueTemplate == "TextBlockTemplate")
            {
					return SortTextItems(item1, item2);
            }
            else
					return SortNumericItems(item1, item2);
         }

			return 0;
      }

		private int SortTextItems(DLTGridItem item1, DLTGridItem item2)
		{
			string s1 = string.Empty;
			string s2 = string.Empty;

			// A totals cell is placed after the other cell in either direction; if x is a totals
			// cell, the result is 1 before y is checked.
			if (item1 != null && item1.IsTotals)
				return 1;
			if (item2 != null && item2.IsTotals)
				return -1;

			if (item1 != null)
				s1 = item1.Value?.ToString() ?? string.Empty;
			if (item2 != null)
				s2 = item2.Value?.ToString() ?? string.Empty;

			// string.CompareTo uses the current culture, and missing cells or null values compare
			// as empty strings.
			return (int)myDirection == (int)ListSortDirection.Ascending
			  ? s1.CompareTo(s2)
			  : s2.CompareTo(s1);
		}

		private int SortNumericItems(DLTGridItem item1, DLTGridItem item2)
		{
			#region Hacked numeric sort
			//Check for totals field and put at end of list

			if (item1 != null && item1.IsTotals) return 1;
			if (item2 != null && item2.IsTotals) return -1;

			double d1;
			try
			{
				// Parsing follows the current culture, and a missing cell, a null value or
				// non-numeric text counts as 0. For example, "12" against "abc" compares 12 with
				// 0, giving 1 ascending and -1 descending.
				d1 = double.Parse(item1?.Value);
			}
			catch (ArgumentNullException)
			{
				d1 = 0;
			}
			catch (System.OverflowException)
			{
				d1 = 0;
			}
			catch (System.FormatException)
			{
				d1 = 0;
			}

			double d2;
			try
			{
				d2 = double.Parse(item2?.Value);
			}
			catch (ArgumentNullException)
			{
				d2 = 0;
			}
			catch (System.OverflowException)
			{
				d2 = 0;
			}
			catch (System.FormatException)
			{
				d2 = 0;
			}

			return (int)myDirection == (int)ListSortDirection.Ascending
			  ? d1.CompareTo(d2)
			  : d2.CompareTo(d1);
			#endregion
		}

      GridViewColumn myCol;
      ListSortDirection myDirection;
   }
}
