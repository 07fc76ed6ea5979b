/*
 * Supplies the pieces a GridView needs to show rows whose cells are looked up per column. Each
 * DLTColumn creates a DLTCellTemplateSelector bound to itself. When a cell is templated for a
 * DLTRow, that selector swaps the presenter's content for the row's DLTGridItem in the same column
 * and picks a DataTemplate by the resource key held in the column. A DLTGridItem carries one
 * cell's data: a text value, a view model or a canvas. DLTHeaderTemplateSelector resolves header
 * templates the same way by key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;

namespace Intuit.Dalvevik.Map.ViewModel.DltHelperClass
{
	public class DLTCellTemplateSelector : DataTemplateSelector
	{
      protected DLTColumn myColumn;

      public DLTCellTemplateSelector(DLTColumn col)
      {
         myColumn = col;
      }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// A null container returns null; a container of any other type makes the cast throw.
			ContentPresenter presenter = (ContentPresenter)container;
			if (presenter == null)
				return null;

			if ( item is DLTRow )
         {
            // The row is replaced as content by its cell for this column, so the template binds to
            // the DLTGridItem; a row with no cell for the column leaves the content null.
            DLTGridItem gridItem = ((DLTRow)item).FindItem(myColumn);
				presenter.Content = gridItem;
         }
         else if ( item is DLTGridItem )
         {
				presenter.HorizontalAlignment = HorizontalAlignment.Stretch;
         }

			// The template is found by the string key in ValueTemplate, searched from the
			// presenter upward through resources; a missing key gives null.
			return (DataTemplate)presenter.TryFindResource(myColumn.ValueTemplate);
		}
	}

   public class DLTColumn : GridViewColumn
   {
      public DLTColumn()
      {
         // Each column owns a selector tied to itself, which is how one shared row object yields a
         // different cell in each column.
         CellTemplateSelector = new DLTCellTemplateSelector(this);
      }

      public string Key { get; set; }
      public object DefaultValue { get; set; }
      public string ValueTemplate { get; set; }
      public string HeaderTemplate { get; set; }
   }

   public class DLTGridItem : INotifyPropertyChanged
   {
      public event PropertyChangedEventHandler PropertyChanged;

      public DLTGridItem(DLTColumn col, ViewModelBase vm)
      {
         myColumn = col;
         myGridItemVM = vm;
      }

      /// <summary>
      /// Text cell; the value passes through the HTML-decoding setter below.
      /// </summary>
      public DLTGridItem(DLTColumn col, string val, int index)
      {
         myColumn = col;
         Value = val;
         myRowIndex = index;
      }

      public DLTGridItem(DLTColumn col, Canvas canvas)
      {
         myColumn = col;
         myRowControls = new List<FrameworkElement>();
         myRowControls.Add(canvas);
      }

      public List<FrameworkElement> RowControls
      {
         get { return myRowControls; }
         set { myRowControls = value; }
      }

      public DLTColumn Column
      {
         get { return myColumn; }
      }

      public int RowIndex
      {
         get { return myRowIndex; }
         set { myRowIndex = value; }
      }

      public string Value
      {
         get { return myValue; }
         // Text is HTML-decoded on every set, so "A &amp; B" is stored as "A & B", and null stays
         // null.
         set { myValue = System.Net.WebUtility.HtmlDecode(value);}
      }

      public bool IsTotals
      {
         get { return myIsTotals; }
         set { myIsTotals = value; }
      }

      public ViewModelBase GridItemVM
      {
         get { return myGridItemVM; }
      }

      private List<FrameworkElement> myRowControls;
      private DLTColumn myColumn;
      private int myRowIndex;
      private string myValue;
      bool myIsTotals;
      private ViewModelBase myGridItemVM;
   }

   public class DLTHeaderTemplateSelector : DataTemplateSelector
   {
      protected DLTColumn myColumn;

      public DLTHeaderTemplateSelector( DLTColumn col )
      {
         myColumn = col;
      }

      public override DataTemplate SelectTemplate(object item, DependencyObject container)
      {
         ContentPresenter presenter = (ContentPresenter)container;
         if (presenter == null)
            return null;

         // Without a column there is no key to look up, so no template is returned.
         if (myColumn == null)
         {
            return null;
         }

         return (DataTemplate)presenter.TryFindResource( myColumn.HeaderTemplate );
      }
   }

   public abstract class DLTRow : INotifyPropertyChanged
   {
      public event PropertyChangedEventHandler PropertyChanged;

      public DLTRow()
      {
         myGridItems = new List<DLTGridItem>();
      }

      /// <summary>
      /// Linear search by reference equality on the column; the first match wins, and the result is
      /// null when no cell matches.
      /// </summary>
      public DLTGridItem FindItem( DLTColumn column )
      {
         DLTGridItem ret = null;

         foreach( DLTGridItem gridItem in GridItems )
         {
            if ( gridItem.Column == column )
            {
               ret = gridItem;
               break;
            }
         }

         return ret;
      }

      public virtual bool IsModified 
      { 
         get { return false; } 
      }
      public List<DLTGridItem> GridItems 
      { 
         get { return myGridItems; } 
      }
      public double DefaultRowHeight 
      { 
         get { return myDefaultRowHeight; }
         set { myDefaultRowHeight = value; }
      }

      private List<DLTGridItem> myGridItems;
      /// <summary>
      /// Rows start 25 units tall unless a caller sets DefaultRowHeight.
      /// </summary>
      private double myDefaultRowHeight = 25;
   }
}
