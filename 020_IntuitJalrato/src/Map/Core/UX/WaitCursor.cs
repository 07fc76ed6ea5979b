namespace Intuit.Jalrato.Map.Core.UX
{
    using System.Windows.Forms;

    /// <summary>
    /// Specialization of SafeCursor which sets the cursor to a busy/wait cursor.
    /// </summary>
    internal class WaitCursor : SafeCursor
    {
        /// <summary>
        /// Default constructor for creating a new instance of <see cref="WaitCursor"/>, which
        /// assumes the new cursor to be of the Windows OS type called <c>WaitCursor</c>.
        /// </summary>
        public WaitCursor() : base(Cursors.WaitCursor) { }	
    }
}
