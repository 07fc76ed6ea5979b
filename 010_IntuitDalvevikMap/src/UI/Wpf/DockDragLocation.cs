/*
 * Where a dragged dock item lands: one of four edges or a tab.
 */
namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public enum DockDragLocation
    { Left, Top, Right, Bottom, Tab }
}
