using System;
using System.Collections;
using System.Collections.Generic;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{    
    /// <summary>
    /// Red Black Tree Node
    /// </summary>
    [Serializable]
    internal class RBTreeNode<K, V>
    {
        /// <summary>
        /// Parent link; null only at the root, which the enumerators rely on to detect the end of
        /// an in-order walk.
        /// </summary>
        RBTreeNode<K, V> father;

        RBTreeNode<K, V> left;

        RBTreeNode<K, V> right;

        K key; 

        V valuePart;

        /// <summary>
        /// A new node is black until the tree's insertion code recolors it.
        /// </summary>
        bool color; // black == true, red == false

        internal RBTreeNode()
        {
            key = default(K);
            valuePart = default(V);
            father = null;
            left = null;
            right = null;
            color = true;
        }

        internal RBTreeNode(K k, V v, RBTreeNode<K, V> fatherRBTreeNode)
        {
            key = k;
            valuePart = v;
            father = fatherRBTreeNode;
            left = null;
            right = null;
            color = true;
        }
        internal K Key
        {
            get
            {
                K ret = key;
                return ret;
            }
            set
            {
                key = value;
            }
        }

        internal V Value
        {
            get
            {
                V ret = valuePart;
                return ret;
            }
            set
            {
                valuePart = value;
            }
        }

        internal RBTreeNode<K, V> Father
        {
            get
            {
                RBTreeNode<K, V> ret = father;
                return ret;
            }
            set
            {
                father = value;
            }
        }

        internal RBTreeNode<K, V> Left
        {
            get
            {
                RBTreeNode<K, V> ret = left;
                return ret;
            }
            set
            {
                left = value;
            }
        }

        internal RBTreeNode<K, V> Right
        {
            get
            {
                RBTreeNode<K, V> ret = right;
                return ret;
            }
            set
            {
                right = value;
            }
        }

        internal bool Color
        {
            get
            {
                bool ret = color;
                return ret;
            }
            set
            {
                color = value;
            }
        }

    }

    /// <summary>
    /// Key/Value list of red black tree
    /// </summary>    
    [Serializable]
    internal class RBTreeKeyValueList<K, V, C> : ICollection<C>, IEnumerable<C>
    {
        public const bool KeyList = true;

        public const bool ValueList = false;

        private RBTree<K, V> tree;

        private IEnumerator<C> collectionEnum;

        private bool keyList;

        /// <summary>
        /// The constructor with collection enumerator, used to 
        /// construct the list of keys or values
        ///</summary>
        internal RBTreeKeyValueList(RBTree<K, V> t, IEnumerator<C> collectionEnum, bool bKeyList)
        {
            this.tree = t;
            this.keyList = bKeyList;
            this.collectionEnum = collectionEnum;
        }

        #region IEnumerable<C> Members
        /// <summary>
        /// Every enumeration shares one enumerator, reset here, so two enumerations at once
        /// interfere with each other.
        /// </summary>
        IEnumerator<C> IEnumerable<C>.GetEnumerator()
        {
            collectionEnum.Reset();
            IEnumerator<C> result = collectionEnum;
            return result;
        }

        /// <summary>
        /// The non-generic path does not reset, so it continues from wherever the shared enumerator
        /// was left.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            IEnumerator result = collectionEnum;
            return result;
        }
        #endregion

        #region ICollection<C> Members
        /// <summary>
        ///  Gets the number of elements contained in the C
        /// </summary>
        public int Count
        {
            get
            {
                // Keys and values each map one-to-one to tree nodes, so the tree's count serves
                // both views.
                int result = tree.Count;
                return result;
            }
        }

        /// <summary>
        /// Not supported
        /// </summary>        
        public bool IsSynchronized
        {
            get { bool result = false; return result; }
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public object SyncRoot
        {
            // Returns this view itself as the sync object, although the collection does no locking
            // of its own.
            get { object result = this; return result; }
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public void Add(C item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported
        /// </summary>        
        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported
        /// </summary>        
        public bool Contains(C item)
        {
            throw new NotSupportedException();
        }

        // Copies the elements of the ICollection<C> to an Array, 
        // starting at a particular Array index.
        /// <summary>
        /// Not supported
        /// </summary>        
        public void CopyTo(C[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }        

        /// <summary>
        /// Not supported
        /// </summary>        
        public bool IsReadOnly
        {
            // Even this query throws, so callers cannot check read-only status before attempting
            // changes.
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public bool Remove(C item)
        {

            throw new NotSupportedException();
        }
        #endregion
    }

    /// <summary>
    /// The base enumerator of red black tree
    /// </summary>
    [Serializable]
    internal abstract class RBTreeKeyValueEnumeratorBase<K, V, C> : IEnumerator<C>
    {
        private RBTreeNode<K, V> current;

        private RBTree<K, V> tree;

        private bool started;

        private bool isValid;
        /// <summary>
        /// Positioned on the smallest node, not before it; the started flag supplies the "before
        /// first" state.
        /// </summary>
        internal RBTreeKeyValueEnumeratorBase(RBTree<K, V> t)
        {
            tree = t;
            started = false;
            isValid = true;
            // Seek the left most node.
            current = tree.root;
            if (current != null)
                while (current.Left != null)
                    current = current.Left;
        }

        /// <summary>
        /// Null once the walk has passed the last node or when the tree is empty.
        /// </summary>
        internal RBTreeNode<K, V> CurrentNode
        {
            get
            {
                RBTreeNode<K, V> ret = current;
                return ret;
            }
        }

        internal bool IsValid
        {
            get
            {
                bool ret = isValid;
                return ret;
            }
        }

        internal bool Started
        {
            get
            {
                bool ret = started;
                return ret;
            }
        }

        #region IEnumerator Members
        // Gets the current element in the collection.
        object IEnumerator.Current
        {
            get
            {
                object result = this.Current;
                return result;
            }
        }


        // Advances the enumerator to the next element of the collection
        public bool MoveNext()
        {
            if (!isValid)
            {
                throw new InvalidOperationException(
                    "The RBTree was modified after the enumerator was created");
            }

            // The first call only marks the enumerator as started, since the constructor already
            // placed it on the leftmost node; it returns false for an empty tree.
            if (!started)
            {
                started = true;
                return current != null;
            }
            if (current == null)
            {
                return false;
            }
            // With no right subtree, climbs until it arrives from a left child; that parent is the
            // next in order, and reaching the root's null parent ends the walk.
            if (current.Right == null)
            {
                while (true)
                {
                    RBTreeNode<K, V> last = current;
                    current = current.Father;
                    // Reference comparison avoids any user-defined equality on nodes.
                    if (current == null || (object)(current.Right) != (object)(last))
                        break;
                }
            }
            else
            {
                // With a right subtree, the next in order is the leftmost node of that subtree.
                current = current.Right;
                while (current.Left != null)
                    current = current.Left;
            }
            return current != null;
        }

        // Sets the enumerator to its initial position which is before the 
        // first element in the collection.
        public void Reset()
        {
            if (!isValid)
            {
                throw new InvalidOperationException(
                    "The RBTree was modified after the enumerator was created");
            }
            // Rebuilds the starting position from the current root.
            started = false;
            current = tree.root;
            if (current != null)
                while (current.Left != null)
                    current = current.Left;
        }
        #endregion

        // Invalidates the enumerator
        internal void Invalidate()
        {
            // Once invalidated, the enumerator stays unusable; MoveNext, Reset and Current all
            // throw from then on.
            isValid = false;
        }

        #region IDisposable Members

        /// <summary>
        /// No-Op dispose
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
        #region IEnumerator<C> Members

        public abstract C Current
        {
            get;
        }

        #endregion
    }


    /// <summary>
    /// Enumerator for keys in red black tree
    /// </summary>
    [Serializable]
    internal class RBTreeKeyEnumerator<K, V> : RBTreeKeyValueEnumeratorBase<K, V, K>
    {

        internal RBTreeKeyEnumerator(RBTree<K, V> t)
            : base(t)
        {
        }


        /// <summary>
        /// Gets the element of the current key in collection to enumerator
        /// </summary>
        public override K Current
        {
            get
            {
                if (!IsValid)
                {
                    throw new InvalidOperationException(
                        "The RBTree was modified after the enumerator was created");
                }
                // Current is defined only after a successful MoveNext and before the walk has
                // ended.
                if (!Started)
                {
                    throw new InvalidOperationException(
                        "Before first element");
                }
                if (CurrentNode == null)
                {
                    throw new InvalidOperationException(
                       "After last element");
                }
                K resultKey = CurrentNode.Key;
                return resultKey;
            }
        }
    }


    /// <summary>
    /// Enumerator for values in red black tree
    /// </summary>
    [Serializable]
    internal class RBTreeValueEnumerator<K, V> : RBTreeKeyValueEnumeratorBase<K, V, V>
    {
        internal RBTreeValueEnumerator(RBTree<K, V> t)
            : base(t)
        {
        }
        public override V Current
        {
            get
            {
                if (!IsValid)
                {
                    throw new InvalidOperationException(
                        "The RBTree was modified after the enumerator was created");
                }
                if (!Started)
                {
                    throw new InvalidOperationException(
                        "Before first element");
                }
                if (CurrentNode == null)
                {
                    throw new InvalidOperationException(
                       "After last element");
                }
                V resultValue = CurrentNode.Value;
                return resultValue;
            }
        }
    }
}
