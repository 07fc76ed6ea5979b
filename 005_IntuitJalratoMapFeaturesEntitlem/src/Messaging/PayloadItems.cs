using System;
using System.Collections;
using System.Globalization;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
    [ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class PayloadItems
    {
		/// <summary>
		/// Keys are lower-cased with the invariant culture, so names that differ only in case share
		/// one entry, and enumeration follows sorted key order.
		/// </summary>
		private SortedList mPayloadItemSortedList = new SortedList();
	
        public PayloadItems()
        {
        }

        /// <summary>
        /// Empties the collection of PayloadItems.
        /// </summary>
        public void ClearAllPayloadItems()
        {
            mPayloadItemSortedList.Clear();
        }

        /// <summary>
        /// Gets the number of PayloadItems in the collection.
        /// </summary>
        /// <returns>The count of payloadItems in the collection.</returns>
        public int GetPayloadItemCount()
        {
            return mPayloadItemSortedList.Count;
        }

        /// <param name="index"></param>
        /// <returns></returns>
        public EnablementRequestTypePayloadItem GetPayloadItem(int index)
        {
            return (EnablementRequestTypePayloadItem)mPayloadItemSortedList.GetByIndex(index);
        }

        /// <param name="name"></param>
        /// <returns></returns>
        public EnablementRequestTypePayloadItem GetPayloadItem(string name)
        {
            // Same normalization as SetPayloadItem; a name that is not present gives null.
            string normalizedKey = name.ToLower(CultureInfo.InvariantCulture);
            return (EnablementRequestTypePayloadItem)mPayloadItemSortedList[normalizedKey];
        }

        /// <param name="payloadItem"></param>
        public void SetPayloadItem(EnablementRequestTypePayloadItem payloadItem)
        {
            string normalizedKey = payloadItem.Name.ToLower(CultureInfo.InvariantCulture);
			// SortedList throws on Add of a duplicate key. Removing first and then using the
			// indexer makes a later item with the same name replace the earlier one.
			mPayloadItemSortedList.Remove(normalizedKey);	// Remove it if it's already there (so that this behaves the same whether or not the entry already exists)
			mPayloadItemSortedList[normalizedKey] = payloadItem;
        }

		public IEnumerator GetEnumerator()
		{
			return new PayloadItems.PayloadItemEnumerator(this);
		}

		public object this[int idx] 
		{
			get
			{
				// Checked here so a bad index raises ArgumentOutOfRangeException with this
				// parameter's name.
				if (idx < 0 || idx >= this.mPayloadItemSortedList.Count) throw new ArgumentOutOfRangeException("idx");
				return (this.mPayloadItemSortedList.GetByIndex(idx));
			}
		}

		/// <summary>
		/// Enumerates the items in the parent PayloadItems collection.
		/// </summary>
		class PayloadItemEnumerator : IEnumerator
		{
			private PayloadItems mPayloadItems;
			private int mIndex;

			public PayloadItemEnumerator(PayloadItems payloadItems)
			{
				this.mPayloadItems = payloadItems;
				this.mIndex = -1;
			}
			
			/// <summary>
			/// Reads the count on every step, so the list must not change during enumeration or
			/// items may be skipped or the index may go out of range.
			/// </summary>
			public bool MoveNext()
			{
				this.mIndex++;
				if (this.mIndex >= this.mPayloadItems.GetPayloadItemCount()) 
				{
					return false;
				}
				return true;
			}

			public void Reset()
			{
				this.mIndex = -1;
			}

			public object Current
			{
				get
				{
					return this.mPayloadItems[this.mIndex];
				}
			}
		}
    }
}
