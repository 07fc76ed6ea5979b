/*
 * Swaps the mouse cursor for the span of a using block: the constructor saves Cursor.Current and
 * sets the new cursor, and Dispose puts the saved one back. WaitCursor presets the wait cursor.
 */
using System;
using System.Windows.Forms;

namespace Intuit.SharedServices.SupportAssistant
{
	public class SafeCursor : IDisposable
	{
		private Cursor saved = null;

		public SafeCursor(Cursor newCursor)
		{
			saved = Cursor.Current;
			Cursor.Current = newCursor;
		}

		public void Dispose()
		{
			Cursor.Current = saved;
		}
	}

	public class WaitCursor: SafeCursor
	{
		public WaitCursor():base(Cursors.WaitCursor)
		{
		}
	}
}
