/*
 * Extension methods that map between items and their TreeViewItem containers at any depth of a
 * TreeView. Each public method first asks the tree's own generator, which knows only top-level
 * items. It then walks down depth-first, asking the generator of each generated child container in
 * turn.
 */
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Map.ViewModel
{
	public static class TreeViewExtension
	{
		public static TreeViewItem ContainerFromItem( this TreeView treeView, object item )
		{
			TreeViewItem container = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem( item );
			if ( container != null )
				return container;

			return ContainerFromItem( treeView.ItemContainerGenerator, treeView.Items, item );
		}

		static TreeViewItem ContainerFromItem( ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, object item )
		{
			foreach( object curChildItem in itemCollection )
			{
				TreeViewItem parentContainer = (TreeViewItem)parentItemContainerGenerator.ContainerFromItem(curChildItem);
				// A child whose container is not generated ends the search at this level and
				// returns null to the caller, which then tries its own next item; later siblings
				// here are not checked.
				if ( parentContainer == null )
					return null;

				// Each level first checks the direct children of this container, then recurses
				// into them.
				TreeViewItem curChildContainer = (TreeViewItem)parentContainer.ItemContainerGenerator.ContainerFromItem( item );
				if ( curChildContainer != null )
					return curChildContainer;

				curChildContainer = ContainerFromItem(parentContainer.ItemContainerGenerator, parentContainer.Items, item);
				if ( curChildContainer != null )
					return curChildContainer;
			}
			return null;
		}

		public static object ItemFromContainer(this TreeView treeView, TreeViewItem container)
		{
			var item = treeView.ItemContainerGenerator.ItemFromContainer(container);
			// ItemFromContainer yields DependencyProperty.UnsetValue for a container that its
			// generator does not own, so both null and UnsetValue mean not found.
			if(item != null && item != DependencyProperty.UnsetValue)
				return item;

			return ItemFromContainer(treeView.ItemContainerGenerator, treeView.Items, container);
		}

		private static object ItemFromContainer( ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, TreeViewItem container )
		{
			foreach(object childItem in itemCollection)
			{
				TreeViewItem parentContainer = (TreeViewItem)parentItemContainerGenerator.ContainerFromItem(childItem);
				if(parentContainer == null)
					return null;
				var itemFromContainer = parentContainer.ItemContainerGenerator.ItemFromContainer(container);
				if(itemFromContainer != null && itemFromContainer != DependencyProperty.UnsetValue)
					return itemFromContainer;

				var itemSoughtInContainer= ItemFromContainer(parentContainer.ItemContainerGenerator, parentContainer.Items, container);
				if(itemSoughtInContainer != null)
					return itemSoughtInContainer;
			}
			return null;
		}
	}
}
