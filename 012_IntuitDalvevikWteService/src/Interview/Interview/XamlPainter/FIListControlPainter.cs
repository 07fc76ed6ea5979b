/*
 * Paints an importable-source list. It creates a WPF FIListControl, runs the cell's grid and
 * alignment helpers on it, and attaches a FIListControlViewModel built from the control's core id,
 * source filter and importable list.
 */
using System.Windows;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Import;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public class FIListControlPainter : IControlPainter
    {
        Screens.Cell myCell;
        Screens.FIListControl myFiList;


        public FIListControlPainter(Screens.FIListControl fiList, Screens.Cell cell)
        {
            myCell = cell;
            myFiList = fiList;
        }

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            WPF.FIListControl flList = new WPF.FIListControl();

            PainterUtil.AddGridAttributes(flList, myCell);
            PainterUtil.AddAlignment(flList, myCell);

            // SourceFilter is cast straight to ImportSourceType, so its numeric value must match
            // one of that enum's members.
            ImportSourceType source = (ImportSourceType)myFiList.SourceFilter;
            ViewModel.FIListControlViewModel viewModel = new ViewModel.FIListControlViewModel(myFiList.CoreControlId, source, myFiList.ImportableList);

            //Set the visible rows according to the list control height
            viewModel.VisibleRows = myFiList.Height;

            flList.ViewModel = viewModel;

            return flList;
        }
    }
}
