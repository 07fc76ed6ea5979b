/*
 * Paints a LandingTable as a WPF LandingTableControl: the constructor stores the table and its
 * layout cell, and PaintControl builds the control and applies the cell's grid attributes to it.
 */
using System.Windows;
using System.Windows.Controls;

using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF;
using Intuit.Dalvevik.Wte.Service.Entitlement;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
	public class LandingTablePainter : IControlPainter
	{

		#region Member Fields
		private LandingTable myLandingTable;
		private Cell myCell;
		#endregion

		#region Constructors

		public LandingTablePainter(LandingTable landingTable, Cell cell)
		{

			myLandingTable = landingTable;
			myCell = cell;
		}
		#endregion

		#region Public Members
		#region Methods
        /// <summary>
        /// PaintControl()
        /// </summary>
		public FrameworkElement PaintControl(FrameworkElement parent)
		{
			// This is a static flag on TextBoxViewModel, so setting it here also affects text
			// boxes painted by other painters.
			TextBoxViewModel.ShowDebugToolTip = PainterUtil.ShowDebugToolTips;
            LandingTableControl wpfLandingTable = new LandingTableControl(myLandingTable, myLandingTable.CoreControlId);
            // Grid attributes come from the cell stored by the constructor.
            PainterUtil.AddGridAttributes(wpfLandingTable, myCell);

			return wpfLandingTable;
		}
		#endregion
		#endregion
	}
}
