/*
 * Attached properties that copy the items of a Source collection into a Destination IList on the
 * same object. Setting Source while Destination is present clears the destination and copies every
 * item across. It also creates a SyncCollection for the object, stores it in the private Sync
 * property and registers it with CollectionChangedEventManager. Setting Source to null undoes that
 * and empties the destination. Setting Destination while Source is present copies the items in
 * without clearing or registering a listener.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;

namespace Intuit.Dalvevik.Map.ViewModel.DltHelperClass
{
	public class SyncCollection : IWeakEventListener
	{
		/// <summary>
		/// Holds the listener for its object, so the listener stays referenced while the weak event
		/// manager keeps only a weak reference to it.
		/// </summary>
		static readonly DependencyProperty SyncProperty =
			DependencyProperty.RegisterAttached(
			 "Sync",
			 typeof(SyncCollection),
			 typeof(SyncCollection),
			 new UIPropertyMetadata(null));

		static SyncCollection GetSync(DependencyObject obj)
		{
			return (SyncCollection)obj.GetValue(SyncProperty);
		}

		static void SetSync(DependencyObject obj, SyncCollection value)
		{
			obj.SetValue(SyncProperty, value);
		}

		#region Source property
		public static readonly DependencyProperty SourceProperty =
			DependencyProperty.RegisterAttached(
			 "Source",
			 typeof(INotifyCollectionChanged),
			 typeof(SyncCollection),
			 new FrameworkPropertyMetadata(null, OnSourceChanged));

		public static INotifyCollectionChanged GetSource(DependencyObject obj)
		{
			return (INotifyCollectionChanged)obj.GetValue(SourceProperty);
		}

		public static void SetSource(DependencyObject obj, INotifyCollectionChanged value)
		{
			obj.SetValue(SourceProperty, value);
		}

		static void OnSourceChanged(
			 DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var destination = GetDestination(d);
			if(e.NewValue != null)
			{
				// With no destination yet, a new source is not copied here; a later Destination
				// change copies the items then.
				if(destination != null)
				{
					if(e.OldValue != null)
					{
						var oldSync = GetSync(d);
						if(oldSync != null)
						{
							CollectionChangedEventManager.RemoveListener((INotifyCollectionChanged)e.OldValue, oldSync);
						}
						// The old source's items are removed before the new ones are copied, so
						// they do not pile up.
						destination.Clear();
					}
					var sync = new SyncCollection(d);
					if(destination != null)
					{
						// The source must also implement IList, or this cast throws.
						Populate((IList)e.NewValue, destination);
					}
					SetSync(d, sync);
					CollectionChangedEventManager.AddListener((INotifyCollectionChanged)e.NewValue, sync);
				}
			}
			else
			{
				var sync = GetSync(d);
				if(sync != null)
				{
					// OldValue is the source being removed; the listener registered on it is taken
					// off before the stored Sync is cleared.
					CollectionChangedEventManager.RemoveListener((INotifyCollectionChanged)e.OldValue, sync);
					d.ClearValue(SyncProperty);
				}
				if(destination != null)
				{
					destination.Clear();
				}
			}
		}

		static void Populate(IList source, IList dest)
		{
			foreach(var o in source)
			{
				dest.Add(o);
			}
		}
		#endregion

		#region Destination property
		public static readonly DependencyProperty DestinationProperty =
			DependencyProperty.RegisterAttached(
			 "Destination",
			 typeof(IList),
			 typeof(SyncCollection),
			 new FrameworkPropertyMetadata(null, OnDestinationChanged));

		public static IList GetDestination(DependencyObject obj)
		{
			return (IList)obj.GetValue(DestinationProperty);
		}

		public static void SetDestination(DependencyObject obj, IList value)
		{
			obj.SetValue(DestinationProperty, value);
		}

		static void OnDestinationChanged(
			 DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var source = GetSource(d);
			if(e.NewValue != null && source != null)
			{
				// Items are appended to whatever the new destination already holds.
				Populate((IList)source, (IList)e.NewValue);
			}
		}
		#endregion

		public SyncCollection( DependencyObject item )
		{
			_Item = item;
		}

		DependencyObject _Item;

		#region IWeakEventListener Members

		public bool ReceiveWeakEvent( Type managerType, object sender, EventArgs e )
		{
			// Returning true tells the manager that this listener handled the event; the
			// destination list is not changed here.
			if ( managerType == typeof(CollectionChangedEventManager) )
			{
				return true;
			}
			return false;
		}

		#endregion
	}
}
