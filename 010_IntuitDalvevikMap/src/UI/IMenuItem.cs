/*
 * Toolkit-neutral menu item. MergeIndex positions inserted items, and NativeObject exposes the
 * underlying control; clicks attach through Register and Unregister calls rather than an event.
 */
using System;

namespace Intuit.Dalvevik.Map.UI
{
	public interface IMenuItem
	{
		IMenuItem NewMenuItem();
		void InsertMenuItem(int mergeIndex, IMenuItem menuItem);
		void RemoveSiblings(int mergeIndex);

		void RegisterClick(EventHandler eventHandler);
		void UnregisterClick(EventHandler eventHandler);

		string Text { get; set; }
		object Tag { get; set; }
		int MergeIndex { get; set; }
		bool Enabled { get; set; }
		bool Visible { get; set; }
		object NativeObject { get; }
	}
}
