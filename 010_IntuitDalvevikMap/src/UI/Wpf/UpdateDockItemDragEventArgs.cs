/*
 * Carries one step of a dock item drag: the dragged item and its rectangle, the item now under the
 * drag, the item that was under it before, and the mouse position. All values are fixed at
 * construction and exposed read-only, so handlers can compare the previous and current targets to
 * detect a change.
 */
using System;
using System.Windows;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class UpdateDockItemDragEventArgs : EventArgs
    {
        private DockManagerItem _DraggedItem;
        private Rect _DragItemRect;

        private DockManagerItem _DragOverItem;
        private DockManagerItem _PreviousDragOverItem;

        private Point _MousePos;

        /// <summary>
        /// The previous target comes before the current one in the parameter list, so swapping them
        /// at a call site compiles but inverts the change.
        /// </summary>
        public UpdateDockItemDragEventArgs(DockManagerItem draggedItem, Rect dragItemRect,
            DockManagerItem previousDragOverItem, DockManagerItem dragOverItem, Point mousePos)
        {
            _DraggedItem = draggedItem;
            _PreviousDragOverItem = previousDragOverItem;
            _DragItemRect = dragItemRect;
            _DragOverItem = dragOverItem;
            _MousePos = mousePos;
        }

        public DockManagerItem PreviousDragOverItem
        {
            get { return _PreviousDragOverItem; }
        }

        public DockManagerItem DraggedItem
        {
            get { return _DraggedItem; }
        }

        public Rect DragItemRect
        {
            get { return _DragItemRect; }
        }

        public DockManagerItem DragOverItem
        {
            get { return _DragOverItem;  }
        }

        public Point MousePos
        {
            get { return _MousePos; }
        }
    }
}
