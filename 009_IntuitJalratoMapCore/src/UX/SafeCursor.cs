using System;
using System.Windows.Forms;

namespace Intuit.Jalrato.Map.Core.UX
{
    /// <summary>
    /// RAII for Cursor management
    /// </summary>
    public class SafeCursor : IDisposable
    {
        Cursor saved;
        /// <summary>
        /// constructor to save old value and assign new
        /// </summary>
        public SafeCursor(Cursor newCursor)
        {
            // The cursor is saved before it is swapped, so Dispose can put it back.
            this.saved = Cursor.Current;
            Cursor.Current = newCursor;
        }

        /// Using RAII cleanup idiom to restore old cursor
        public void Dispose()
        {
            // The cursor shown is not this scope's to dispose: it can be a shared stock cursor.
            Cursor.Current = this.saved;
        }
    }
    /// <summary>
    /// Convenience cursor scope that shows the wait cursor
    /// </summary>
    public class WaitCursor : SafeCursor
    {
        /// <summary>
        /// Use in a using block so the earlier cursor comes back even on an exception.
        /// </summary>
        public WaitCursor()
            : base(Cursors.WaitCursor)
        {
        }
    }
}
