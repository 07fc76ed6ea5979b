/*
 * Holds per-row height data and items, and splits height between rows: a row with a set height
 * gets that height, and every other row gets an equal share of the height left over.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
	internal class RowInfo
	{
		public double DesiredHeight;
		private List<SortedDockItem> _Items;

		public RowInfo()
		{
			_Items = new List<SortedDockItem>();
		}

		/// <summary>
		/// NaN in DesiredHeight marks a row without a set height.
		/// </summary>
		public bool HasHeight
		{
			get { return !double.IsNaN(DesiredHeight); }
		}

		public List<SortedDockItem> Items
		{
			get { return _Items; }
		}
	}

	internal class RowInfoCollection
	{
		public double TotalUsedHeight;
		public int AutoColumnCount;
		private List<RowInfo> _Rows;

		public RowInfoCollection()
		{
			_Rows = new List<RowInfo>();
		}

		public List<RowInfo> Rows
		{
			get { return _Rows; }
		}

		public Size GetRowAvailableSize(RowInfo heightInfo, Size availableSize)
		{
			Size result = availableSize;
			if (heightInfo.HasHeight)
			{
				result.Height = System.Math.Max(0, heightInfo.DesiredHeight);
			}
			else
			{
				// For example, available 300, TotalUsedHeight 100 and AutoColumnCount 2 give each
				// row 100; a negative share becomes 0.
				result.Height = System.Math.Max(0, (availableSize.Height - TotalUsedHeight) / AutoColumnCount);
			}
			return result;
		}
	}
}
