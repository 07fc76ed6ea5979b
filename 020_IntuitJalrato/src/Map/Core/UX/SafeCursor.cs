namespace Intuit.Jalrato.Map.Core.UX
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// This class allows client code to easily change the cursor used 
    /// by the screen and it will reset back to the original cursor for 
    /// the screen once the object is disposed of. To use include the 
    /// following code in a using (x){}  block:
    /// 
    /// using (new SafeCursor(Cursors.Default))
    /// {
    ///   // More code here
    /// }
    /// </summary>
    internal class SafeCursor : IDisposable
    {
        private Cursor saved;

        /// <summary>
        /// Constructor that sets the new cursor
        /// </summary>
        /// <param name="newCursor">The cursor to show until disposal.</param>
        public SafeCursor(Cursor newCursor)
        {
            // Keeps the current cursor so Dispose can bring it back; nesting works only if
            // instances are disposed in reverse order.
            this.saved = Cursor.Current;
            Cursor.Current = newCursor;
        }

        #region IDisposable Members
        /// <summary>
        /// Reset the cursor to the original cursor
        /// </summary>
        public void Dispose()
        {
            // The cursor shown is not this scope's to dispose: it can be a shared stock cursor.
            Cursor.Current = this.saved;
        }

        #endregion
    }
}
