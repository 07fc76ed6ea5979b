/*
 * Attached behaviors for a TreeView. SelectedTreeViewItem mirrors the tree's selected value into a
 * settable property. Its first assignment subscribes to SelectedItemChanged, after which each
 * selection change writes back into it. EnsureVisibleOnLoad, when set true, hooks Loaded so that
 * the item held in SelectedTreeViewItem is found through TreeViewExtension.ContainerFromItem,
 * selected and scrolled into view.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Map.ViewModel
{
	public class TreeViewBehavior
	{
		/// <summary>
		/// Private sentinel default, distinct from null, so the change callback can tell the first
		/// assignment from later ones, including an assignment of null.
		/// </summary>
		private static readonly object NotSetValue = new object();

		public static readonly DependencyProperty SelectedTreeViewItemProperty =
			DependencyProperty.RegisterAttached("SelectedTreeViewItem", typeof(object), typeof(TreeViewBehavior), new PropertyMetadata(NotSetValue, OnSelectedTreeViewItemChanged));

		public static object GetSelectedTreeViewItem(DependencyObject obj)
		{
			object value = obj.GetValue(SelectedTreeViewItemProperty);
			// The sentinel never reaches callers; before any assignment this returns null.
			return value == NotSetValue ? null : value;
		}

		public static void SetSelectedTreeViewItem(DependencyObject obj, object value)
		{
			obj.SetValue(SelectedTreeViewItemProperty, value);
		}

		static void OnSelectedTreeViewItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			TreeView tree = obj as TreeView;
			// The handler is added only when the value first leaves its initial unset state, so later
			// changes of the value do not subscribe it again.
			if (tree != null && e.OldValue == NotSetValue)
			{
				tree.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(OnSelectedItemChanged);
			}
		}

		static void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// SelectedValue is written back, which is the selected item itself unless the tree has
			// a SelectedValuePath.
			TreeView tree = sender as TreeView;
			if (tree != null)
			{
				// Writing back into the same property does not add another handler, because
				// OldValue is no longer the unset value.
				tree.SetValue(SelectedTreeViewItemProperty, tree.SelectedValue);
			}
		}

		public static readonly DependencyProperty EnsureVisibleOnLoadProperty = DependencyProperty.RegisterAttached(
			"EnsureVisibleOnLoad", typeof(bool), typeof(TreeViewBehavior),
				new UIPropertyMetadata(EnsureVisibleOnLoadChanged));

		public static bool GetEnsureVisibleOnLoad(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnsureVisibleOnLoadProperty);
		}

		public static void SetEnsureVisibleOnLoad(DependencyObject obj, bool value)
		{
			obj.SetValue(EnsureVisibleOnLoadProperty, value);
		}

		private static void EnsureVisibleOnLoadChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			var tree = obj as TreeView;
			if (tree == null)
			{
				// Any other target, including a TreeViewItem, throws when the value changes.
				throw new InvalidOperationException(
					"This behavior can be attached to a TreeView item only.");
			}

			if ((bool)e.NewValue)
			{
				// Only a change to true subscribes, and each such change adds one more Loaded
				// handler.
				tree.Loaded += new RoutedEventHandler(OnLoaded);
			}
		}

		private static void OnLoaded(object sender, RoutedEventArgs e)
		{
			BringSelectedItemIntoView(e.Source as TreeView);
		}

		private static void BringSelectedItemIntoView(TreeView tv)
		{
			try
			{
				if (tv != null)
				{
					// The extension search only finds containers that are already generated, so an
					// item whose container does not exist yet gives null and nothing happens.
					DependencyObject selected_container = tv.ContainerFromItem(GetSelectedTreeViewItem(tv));
					if (selected_container != null)
					{
						// TreeViewItem.Select(bool) is not public, so it is reached by reflection
						// and called with true to select the item.
						var method = typeof( TreeViewItem ).GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic);
						method.Invoke(selected_container, new object[] { true });
						( (TreeViewItem)selected_container ).BringIntoView();
					}
				}
			}
			catch(Exception ex)
			{
				// Failures in the lookup, the reflective call or the scroll are logged and go no
				// further.
				Logger.Instance().Error(ex);
			}
		}
	}
}
