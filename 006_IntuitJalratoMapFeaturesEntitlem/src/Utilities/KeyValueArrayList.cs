/*
 * Keeps an ordered list of string pairs in which AddKeyValue keeps keys unique by overwriting an
 * existing pair's value. The class can be serialized by the binary formatter, and by
 * XmlSerializer, which writes each pair as an Item element with Key and Value attributes. Equality
 * compares pairs by position. The hash code is taken from the ToString text, so lists that are
 * equal also hash alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
    /// <summary>
    /// An ordered list of key-value pairs (bound resources) that crosses remoting and is
    /// stored as XML with the key data sets.
    /// </summary>
    [Serializable]
    public class KeyValueArrayList
    {
        public KeyValueArrayList()
        {
        }

        /// <summary>
        /// Copies through AddKeyValue into new KeyValueItem objects, so a later edit to the source
        /// does not reach the copy. A null source gives an empty list.
        /// </summary>
        public KeyValueArrayList(KeyValueArrayList list)
        {
            if (list != null)
            {
                foreach (KeyValueItem item in list.Items)
                {
                    AddKeyValue(item.Key, item.Value);
                }
            }
        }

        [XmlElement("Item")]
        public List<KeyValueItem> Items
        {
            get { return mItems; }
            // Null becomes an empty list, so mItems is never null and Count, Find and the loops
            // below need no null checks.
            set { mItems = value ?? new List<KeyValueItem>(); }
        }

        [XmlIgnore]
        public int Count
        {
            get { return mItems.Count; }
        }

        /// <summary>
        /// Adds a pair, or replaces the value of a key already in the list.
        /// </summary>
        public void AddKeyValue(string key, string value)
        {
            // Linear, case-sensitive search, and a null key matches a stored null key.
            KeyValueItem item = mItems.Find(i => i.Key == key);
            if (item == null)
            {
                mItems.Add(new KeyValueItem(key, value));
            }
            else
            {
                // Overwriting keeps the pair in its first position.
                item.Value = value;
            }
        }

        public string GetStringValue(string key)
        {
            KeyValueItem item = mItems.Find(i => i.Key == key);
            // Returns null both for a missing key and for a key stored with a null value.
            return item == null ? null : item.Value;
        }

        public SortedList GetSortedList()
        {
            SortedList sortedList = new SortedList();
            foreach (KeyValueItem item in mItems)
            {
                // The SortedList indexer overwrites on repeated keys and throws on a null key.
                sortedList[item.Key] = item.Value;
            }
            return sortedList;
        }

        public override bool Equals(object obj)
        {
            KeyValueArrayList other = obj as KeyValueArrayList;
            if (other == null || other.Count != Count)
            {
                return false;
            }
            // Order-sensitive: a=1,b=2 does not equal b=2,a=1.
            for (int i = 0; i < Count; i++)
            {
                if (mItems[i].Key != other.mItems[i].Key || mItems[i].Value != other.mItems[i].Value)
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            // For example, the pairs a=1 and b=2 give "a=1|b=2", and a null value gives "a=".
            return string.Join("|", mItems.ConvertAll(i => i.Key + "=" + i.Value).ToArray());
        }

        private List<KeyValueItem> mItems = new List<KeyValueItem>();
    }

    /// <summary>
    /// One pair of a <see cref="KeyValueArrayList"/>.
    /// </summary>
    [Serializable]
    public class KeyValueItem
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public KeyValueItem()
        {
        }

        public KeyValueItem(string key, string value)
        {
            Key = key;
            Value = value;
        }

        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }
}
