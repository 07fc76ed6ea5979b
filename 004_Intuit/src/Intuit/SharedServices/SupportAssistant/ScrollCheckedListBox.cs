using System;
using System.Windows.Forms;

namespace Intuit.SharedServices.SupportAssistant
{
	/// <summary>
	/// Summary description for ScrollCheckedListBox.
	/// </summary>
	internal class ScrollCheckedListBox : CheckedListBox
	{
		private const int WM_PAINT = 0x000f;

		// backing field for event
		private EventHandler scrollHandler;

		/// <summary>
		/// This event is raised when the control has been scrolled.
		/// </summary>
		public event EventHandler Scroll
		{
			add { scrollHandler += value; }
			remove { scrollHandler -= value; }
		}

		// stores the current scroll position (top index)
		int origin;

		public ScrollCheckedListBox()
		{
			// Starts at the current top row so the first paint does not raise Scroll.
			this.origin = this.TopIndex;
		}

		protected override void WndProc(ref Message m) 
		{
			// CheckedListBox has no scroll event, so a TopIndex change is detected on paint and
			// raised once per change.
			if (m.Msg == WM_PAINT && this.origin != this.TopIndex)
			{
				this.origin = this.TopIndex;
				if (scrollHandler!=null) { scrollHandler(this,EventArgs.Empty); }
			}
			base.WndProc (ref m);
		}
	}
}
