/*
 * Holds a decimal that can be replaced by a sum of items. While any item is present, Value reports
 * the total of the item amounts instead of the stored decimal, which stays readable through
 * OriginalValue. The item list is created lazily by NonNullItemCollection, so item operations work
 * on an existing list even before the first add. Equality and hashing follow the same split
 * between item-driven and value-driven instances.
 */
using System;
using System.Collections.Generic;

using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Portability.Util
{
    internal class SpcfItemizableDecimal
    {
        private const long serialVersionUID = 5551873882775623993L;

        /// <summary>
        /// The stored decimal, written only through the Value setter; adding or clearing items
        /// leaves it unchanged.
        /// </summary>
        private SpcfDecimal mValue;

        /// <summary>
        /// Null until first needed; GetHashCode reads it directly so that hashing never creates a
        /// list.
        /// </summary>
        private SpcfCollection<SpcfItem> mItems;

        public SpcfItemizableDecimal(SpcfDecimal dec)
        {
            Value = dec;
        }

        public virtual bool IsItemized()
        {
            // Reading NonNullItemCollection creates the list if missing, so this check never sees
            // null.
            return !NonNullItemCollection.IsEmpty();
        }

        public virtual bool AddItem(SpcfItem item)
        {
            SpcfParamValidator.CheckIsNotNull(item, "item");
            return NonNullItemCollection.Add(item);
        }

        public virtual bool AddAllItems(SpcfCollection<SpcfItem> items)
        {
            SpcfParamValidator.CheckIsNotNull(items, "items");
            // Every element is validated before AddAll is called, so validation of the whole input
            // finishes before the list is touched.
            foreach (SpcfItem item in items)
            {
                SpcfParamValidator.CheckIsNotNull(item, "item");
            }

            return NonNullItemCollection.AddAll(items);
        }

        public virtual bool ContainsItem(SpcfItem item)
        {
            return IsItemized() ? NonNullItemCollection.Contains(item) : false;
        }

        public virtual bool ContainsAllItems(SpcfCollection<SpcfItem> items)
        {
            return IsItemized() ? NonNullItemCollection.ContainsAll(items) : false;
        }

        public virtual bool RemoveItem(SpcfItem item)
        {
            if (!IsItemized())
            {
                return false;
            }

            bool changed = false;

            // allow for duplicates to be added even though an item is considered unique
            while (ContainsItem(item))
            {
                // Each pass removes one copy, so for a list [a, b, a], RemoveItem(a) loops twice
                // and leaves [b].
                NonNullItemCollection.Remove(item);
                changed = true;
            }

            return changed;
        }

        public virtual bool RemoveAllItems(SpcfCollection<SpcfItem> items)
        {
            if (!IsItemized())
            {
                return false;
            }

            // A null or empty argument returns false before iterating, whereas ContainsAllItems
            // passes its argument straight through.
            if (items == null
                || items.Size == 0)
            {
                return false;
            }

            bool changed = false;
            ISpcfIterator<SpcfItem> iter = items.Iterator;

            while (iter.HasNext())
            {
                SpcfItem item = iter.Next();

                // RemoveItem strips every copy, so if an entry appears twice in items, the second
                // occurrence finds no match and is skipped.
                if (ContainsItem(item))
                {
                    RemoveItem(item);
                    changed = true;
                }
            }

            return changed;
        }

        public virtual void ClearItems()
        {
            if (IsItemized())
            {
                NonNullItemCollection.Clear();
            }
        }

        public override int GetHashCode()
        {
            int code = 0;

            // An itemized instance hashes by its list, otherwise by the stored decimal; with
            // neither, the code is 0.
            if (mItems != null && !mItems.IsEmpty())
            {
                code = mItems.GetHashCode();
            }
            else if (mValue != null)
            {
                code = mValue.GetHashCode();
            }

            return code;
        }

        public override bool Equals(object o)
        {
            if (o == null
                || !(o is SpcfItemizableDecimal))
            {
                return false;
            }

            SpcfItemizableDecimal i = (SpcfItemizableDecimal)o;

            // Value is the computed Total on an itemized side. Reading AllItems creates an empty
            // list on either side if none exists yet.
            return IsItemized() == i.IsItemized()
                && Value.Equals(i.Value)
                && AllItems.Equals(i.AllItems);
        }

        public override string ToString()
        {
            if (IsItemized())
            {
                return NonNullItemCollection.ToString();
            }

            return mValue != null ? mValue.ToString() : "null";
        }

        public static SpcfItemizableDecimal CreateInstance(SpcfDecimal dec)
        {
            return SpcfFactory.Instance.CreateItemizableDecimal(dec);
        }

        public virtual SpcfDecimal Value
        {
            get
            {
                // With 10 stored and items of 3 and 4, this returns 7; clearing the items brings
                // back 10.
                return IsItemized() ? Total : mValue;
            }
            set
            {
                SpcfParamValidator.CheckIsNotNull(value, "dec");
                mValue = value;
            }
        }
        
        public virtual SpcfDecimal OriginalValue
        {
            get
            {
                return mValue;
            }
        }

        private SpcfCollection<SpcfItem> AllItems
        {
            get
            {
                return NonNullItemCollection;
            }
        }

        public virtual ISpcfIterator<SpcfItem> Iterator
        {
            get
            {
                return NonNullItemCollection.Iterator;
            }
        }

        public virtual int Size
        {
            get
            {
                return NonNullItemCollection.Size;
            }
        }

        private SpcfCollection<SpcfItem> NonNullItemCollection
        {
            get
            {
                if (mItems == null)
                {
                    mItems = SpcfArrayList<object>.CreateInstance<SpcfItem>();
                }
                return mItems;
            }
        }

        private SpcfDecimal Total
        {
            get
            {
                // Starts from zero and reassigns total to each Add result, summing the items in
                // list order.
                SpcfDecimal total = SpcfDecimal.CreateInstance(0L);

                foreach (SpcfItem item in NonNullItemCollection)
                {
                    total = total.Add(item.Amount);
                }

                return total;
            }
        }
    }
}
