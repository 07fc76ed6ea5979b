/*
 * Keeps an ordered map of unique keys to values as a red-black tree of linked nodes, each holding
 * a father link, and walks it in key order. RBTree does lookup, insertion with recoloring and
 * rotations, and deletion with a successor swap. The enumerators step through the nodes in order
 * by following father links, so they need no stack. Every enumerator the tree creates subscribes
 * to its modified event, and each add, remove or clear fires that event once, invalidating all of
 * them. KeySet and ValueSet each wrap one such enumerator in a read-only collection view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{    
    /// <summary>
    /// Red Black Tree Node
    /// </summary>
    [Serializable]
    internal class RBTreeNode<K, V>
    {
        /// <summary>
        /// Parent link, null only for the root; rotations, Replace and the enumerators' upward walk
        /// all depend on it matching the children's links.
        /// </summary>
        RBTreeNode<K, V> father;

        RBTreeNode<K, V> left;

        RBTreeNode<K, V> right;

        K key; 

        V valuePart;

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

        /// <summary>
        /// Nodes start black; RBTree.Add recolors each new node red before the fixup, and CopyNode
        /// copies the source node's color over this default.
        /// </summary>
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
                return key;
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
                return valuePart;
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
                return father;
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
                return left;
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
                return right;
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
                return color;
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
        /// <summary>
        /// Values passed as bKeyList to say whether the view lists keys or values.
        /// </summary>
        public const bool KeyList = true;

        public const bool ValueList = false;

        private RBTree<K, V> tree;

        /// <summary>
        /// One enumerator shared by every caller of GetEnumerator: each call resets and returns the
        /// same object, so two loops over the view at once move a single cursor. It is subscribed
        /// to the tree's modified event, so after any change to the tree Reset throws and the view
        /// can no longer be enumerated.
        /// </summary>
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
        /// Reset rewinds the cursor to the leftmost node before handing it out, and throws
        /// InvalidOperationException once the tree has changed.
        /// </summary>
        IEnumerator<C> IEnumerable<C>.GetEnumerator()
        {
            collectionEnum.Reset();
            return collectionEnum;
        }

        /// <summary>
        /// The non-generic path resets the same shared enumerator before handing it out.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            collectionEnum.Reset();
            return collectionEnum;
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
                // The size is read from the tree on each call, so it follows later changes even
                // though enumeration stops working after them.
                return tree.Count;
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
            get
            {
                // Even reading this property throws, so a caller that tests it before writing gets
                // NotSupportedException rather than true or false.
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
        /// <summary>
        /// Node under the cursor. Before the first MoveNext it already points at the leftmost node;
        /// null means past the end or an empty tree.
        /// </summary>
        private RBTreeNode<K, V> current;

        private RBTree<K, V> tree;

        /// <summary>
        /// False until the first MoveNext, which reports the leftmost node without advancing.
        /// </summary>
        private bool started;

        /// <summary>
        /// Cleared by Invalidate when the tree changes; from then on MoveNext, Reset and Current
        /// all throw.
        /// </summary>
        private bool isValid;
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

        internal RBTreeNode<K, V> CurrentNode
        {
            get
            {
                return current;
            }
        }

        internal bool IsValid
        {
            get
            {
                return isValid;
            }
        }

        internal bool Started
        {
            get
            {
                return started;
            }
        }

        #region IEnumerator Members
        // Gets the current element in the collection.
        object IEnumerator.Current
        {
            get
            {
                return this.Current;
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

            // The first call does not move, because current already holds the leftmost node; it
            // only reports whether the tree had any node.
            if (!started)
            {
                started = true;
                return current != null;
            }
            if (current == null)
            {
                return false;
            }
            // In-order successor without a stack: with no right subtree, climb father links until
            // arriving from a left child; that father is next, and climbing past the root from the
            // rightmost node ends the walk. Example with root 2 and children 1 and 3: from 1 the
            // climb stops at 2, since 2.Right is 3, not 1; from 3 it passes 2, because 2.Right is
            // 3, and then reaches null.
            if (current.Right == null)
            {
                while (true)
                {
                    RBTreeNode<K, V> last = current;
                    current = current.Father;
                    // The object casts make this a plain reference comparison between nodes.
                    if (current == null || (object)(current.Right) != (object)(last))
                        break;
                }
            }
            else
            {
                // With a right subtree, the successor is that subtree's leftmost node; in the
                // example, from 2 go to 3, which has no left child.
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
            // Same leftmost seek as the constructor; started is cleared so that the next MoveNext
            // reports this node without advancing.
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
            // Reached through the tree's modified event; nothing sets the flag back, so an
            // invalidated enumerator stays unusable.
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

        /// <summary>
        /// Subclasses choose whether to yield the key or the value of CurrentNode, and repeat the
        /// validity and position checks themselves.
        /// </summary>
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
                // Checks run in this order: a changed tree first, then before-first, then
                // past-the-end, where CurrentNode is null after MoveNext has returned false.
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
                return CurrentNode.Key;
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
                // Same three checks as the key enumerator; only the yielded field differs.
                return CurrentNode.Value;
            }
        }
    }

    /// <summary>
    /// A red-black tree of unique keys, each with a value, ordered by the comparator or, without
    /// one, by the keys' own IComparable. Every change invalidates the enumerators handed out
    /// before it. Node colour: black == true, red == false.
    /// </summary>
    [Serializable]
    internal class RBTree<K, V> : ICloneable, IEnumerable<K>
    {
        private const bool Black = true;
        private const bool Red = false;

        /// <summary>
        /// Internal so the enumerators can start their leftmost seek from it; null when the tree is
        /// empty.
        /// </summary>
        internal RBTreeNode<K, V> root;
        /// <summary>
        /// Kept in step by Add, Remove, Clear and Clone; nothing recounts the nodes.
        /// </summary>
        private int count;
        /// <summary>
        /// When null, Compare falls back on the keys' own IComparable&lt;K&gt; or IComparable.
        /// </summary>
        private readonly IComparer<K> comparator;
        /// <summary>
        /// Multicast of Invalidate on each live enumerator. Because it is NonSerialized, a
        /// deserialized tree starts with no subscribers, and so does the new tree made by Clone.
        /// </summary>
        [NonSerialized]
        private RBTreeModifiedHandler<K, V> modified;

        public RBTree()
            : this(null)
        {
        }

        public RBTree(IComparer<K> c)
        {
            comparator = c;
        }

        public IComparer<K> Comparator
        {
            get { return comparator; }
        }

        public int Count
        {
            get { return count; }
        }

        /// <summary>The lowest key; throws on an empty tree.</summary>
        public K Min
        {
            get
            {
                RBTreeNode<K, V> n = FirstNode(root);
                if (n == null)
                {
                    throw new SpcfNoSuchElementException("The tree is empty.");
                }
                return n.Key;
            }
        }

        /// <summary>The highest key; throws on an empty tree.</summary>
        public K Max
        {
            get
            {
                // Walks right links to the rightmost node, the mirror of FirstNode.
                RBTreeNode<K, V> n = root;
                while (n != null && n.Right != null)
                {
                    n = n.Right;
                }
                if (n == null)
                {
                    throw new SpcfNoSuchElementException("The tree is empty.");
                }
                return n.Key;
            }
        }

        public bool Contains(K key)
        {
            return Find(key) != null;
        }

        /// <summary>The value of the key, or the default value when the key is absent.</summary>
        public V Get(K key)
        {
            // A stored default value and an absent key give the same result here; Contains tells
            // them apart.
            RBTreeNode<K, V> n = Find(key);
            return n == null ? default(V) : n.Value;
        }

        /// <summary>Adds a key that is not yet in the tree; a present key throws ArgumentException.</summary>
        public void Add(K key, V value)
        {
            // Descends as Find does, remembering the last node and the sign of the last comparison
            // so the new leaf is hung on the correct side of it.
            RBTreeNode<K, V> father = null;
            RBTreeNode<K, V> n = root;
            int c = 0;
            while (n != null)
            {
                father = n;
                c = Compare(key, n.Key);
                // Throws before anything changes, so a duplicate leaves the nodes, count and
                // enumerators as they were.
                if (c == 0)
                {
                    throw new ArgumentException("An element with the same key already exists in the tree.");
                }
                n = c < 0 ? n.Left : n.Right;
            }
            RBTreeNode<K, V> z = new RBTreeNode<K, V>(key, value, father);
            // A new red node keeps every path's black count equal; only a red-red pair can appear,
            // and InsertFixup removes it.
            z.Color = Red;
            if (father == null)
            {
                root = z;
            }
            else if (c < 0)
            {
                father.Left = z;
            }
            else
            {
                father.Right = z;
            }
            InsertFixup(z);
            count++;
            // Fired only once the tree is consistent again; every enumerator made before this call
            // stops working.
            OnModified();
        }

        /// <summary>Adds a key with the default value (the tree as a set).</summary>
        public void Add(K key)
        {
            Add(key, default(V));
        }

        /// <summary>Removes the key and returns its value, or the default value when it is absent.</summary>
        public V Remove(K key)
        {
            RBTreeNode<K, V> z = Find(key);
            // An absent key changes nothing and fires no event, so live enumerators stay valid.
            if (z == null)
            {
                return default(V);
            }
            // Read before the delete because DeleteNode may overwrite z's key and value with its
            // successor's.
            V value = z.Value;
            DeleteNode(z);
            count--;
            OnModified();
            return value;
        }

        public void Clear()
        {
            // Drops every node at once, and fires the event even when the tree was already empty.
            root = null;
            count = 0;
            OnModified();
        }

        /// <summary>The keys in order, as a read-only view.</summary>
        public ICollection<K> KeySet()
        {
            // The view's enumerator is subscribed, so the view can be enumerated only until the
            // tree next changes.
            return new RBTreeKeyValueList<K, V, K>(this, NewKeyEnumerator(), RBTreeKeyValueList<K, V, K>.KeyList);
        }

        /// <summary>The values in key order, as a read-only view.</summary>
        public ICollection<V> ValueSet()
        {
            // Built the same way as in NewKeyEnumerator, but for a value enumerator.
            RBTreeValueEnumerator<K, V> e = new RBTreeValueEnumerator<K, V>(this);
            modified += e.Invalidate;
            return new RBTreeKeyValueList<K, V, V>(this, e, RBTreeKeyValueList<K, V, V>.ValueList);
        }

        public IEnumerator<K> GetEnumerator()
        {
            return NewKeyEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>A tree of its own with the same comparator, keys and values.</summary>
        public object Clone()
        {
            // Copies every node's key, value and color into new nodes with their own father links,
            // so the two trees change independently; reference-type keys and values are shared by
            // both.
            RBTree<K, V> copy = new RBTree<K, V>(comparator);
            copy.root = CopyNode(root, null);
            copy.count = count;
            return copy;
        }

        /// <summary>
        /// Pre-order copy: the new node exists before its children are copied, so it can be passed
        /// as their father.
        /// </summary>
        private static RBTreeNode<K, V> CopyNode(RBTreeNode<K, V> n, RBTreeNode<K, V> father)
        {
            if (n == null)
            {
                return null;
            }
            RBTreeNode<K, V> c = new RBTreeNode<K, V>(n.Key, n.Value, father);
            c.Color = n.Color;
            c.Left = CopyNode(n.Left, c);
            c.Right = CopyNode(n.Right, c);
            return c;
        }

        private RBTreeKeyEnumerator<K, V> NewKeyEnumerator()
        {
            RBTreeKeyEnumerator<K, V> e = new RBTreeKeyEnumerator<K, V>(this);
            // This subscription is what lets OnModified reach the enumerator.
            modified += e.Invalidate;
            return e;
        }

        private void OnModified()
        {
            // Detaches all subscribers before calling them, so each enumerator is notified once
            // and the delegate list does not grow across changes; enumerators made later subscribe
            // afresh.
            RBTreeModifiedHandler<K, V> handler = modified;
            modified = null;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Fallback order: the comparator, then IComparable&lt;K&gt;, then the non-generic
        /// IComparable on the first key. Keys that are neither, and a null key when there is no
        /// comparator, reach SpcfClassCastException.
        /// </summary>
        private int Compare(K a, K b)
        {
            if (comparator != null)
            {
                return comparator.Compare(a, b);
            }
            IComparable<K> g = a as IComparable<K>;
            if (g != null)
            {
                return g.CompareTo(b);
            }
            IComparable c = a as IComparable;
            if (c != null)
            {
                return c.CompareTo(b);
            }
            throw new SpcfClassCastException("The key cannot be compared: " + a);
        }

        /// <summary>
        /// Binary search tree lookup using the same Compare as Add, so lookup and placement agree:
        /// negative goes left, positive goes right.
        /// </summary>
        private RBTreeNode<K, V> Find(K key)
        {
            RBTreeNode<K, V> n = root;
            while (n != null)
            {
                int c = Compare(key, n.Key);
                if (c == 0)
                {
                    return n;
                }
                n = c < 0 ? n.Left : n.Right;
            }
            return null;
        }

        /// <summary>
        /// Leftmost node of the subtree rooted at n, or null when n is null; used by Min and to
        /// find the successor in DeleteNode.
        /// </summary>
        private static RBTreeNode<K, V> FirstNode(RBTreeNode<K, V> n)
        {
            while (n != null && n.Left != null)
            {
                n = n.Left;
            }
            return n;
        }

        /// <summary>
        /// A null child counts as black, as red-black leaves do.
        /// </summary>
        private static bool IsRed(RBTreeNode<K, V> n)
        {
            return n != null && n.Color == Red;
        }

        /// <summary>
        /// x's right child y takes x's place, x becomes y's left child, and y's old left subtree
        /// moves to x's right. y must not be null. Replace has to run before x.Father is set to y,
        /// because it reads x's old father.
        /// </summary>
        private void RotateLeft(RBTreeNode<K, V> x)
        {
            RBTreeNode<K, V> y = x.Right;
            x.Right = y.Left;
            if (y.Left != null)
            {
                y.Left.Father = x;
            }
            Replace(x, y);
            y.Left = x;
            x.Father = y;
        }

        /// <summary>
        /// Mirror of RotateLeft, with left and right swapped.
        /// </summary>
        private void RotateRight(RBTreeNode<K, V> x)
        {
            RBTreeNode<K, V> y = x.Left;
            x.Left = y.Right;
            if (y.Right != null)
            {
                y.Right.Father = x;
            }
            Replace(x, y);
            y.Right = x;
            x.Father = y;
        }

        /// <summary>Puts n in old's place under old's father.</summary>
        private void Replace(RBTreeNode<K, V> old, RBTreeNode<K, V> n)
        {
            // n may be null when a childless node is unlinked; then only the father's link is
            // cleared. A null father means old was the root.
            RBTreeNode<K, V> f = old.Father;
            if (n != null)
            {
                n.Father = f;
            }
            if (f == null)
            {
                root = n;
            }
            else if (old == f.Left)
            {
                f.Left = n;
            }
            else
            {
                f.Right = n;
            }
        }

        /// <summary>
        /// Restores the red-black rules after Add hung a red leaf z. While z's father p is red, p
        /// is not the root, so the grandfather g exists. A red uncle y means recolor p and y black
        /// and g red, then repeat from g. A black uncle ends the loop: an inner child is first
        /// rotated to the outer side, then p turns black, g red, and g rotates toward the uncle.
        /// Example adding 1, 2, 3: 3 is the right child of red 2 with a null uncle, so 2 turns
        /// black, 1 turns red, and RotateLeft(1) puts 2 at the root over 1 and 3.
        /// </summary>
        private void InsertFixup(RBTreeNode<K, V> z)
        {
            while (z != root && IsRed(z.Father))
            {
                RBTreeNode<K, V> p = z.Father;
                RBTreeNode<K, V> g = p.Father;
                // The two branches are mirrors; this one handles p on g's left.
                if (p == g.Left)
                {
                    RBTreeNode<K, V> y = g.Right;
                    if (IsRed(y))
                    {
                        p.Color = Black;
                        y.Color = Black;
                        g.Color = Red;
                        z = g;
                    }
                    else
                    {
                        if (z == p.Right)
                        {
                            z = p;
                            // After the rotation, z is the old father and now the lower node, so p
                            // has to be read again.
                            RotateLeft(z);
                            p = z.Father;
                        }
                        p.Color = Black;
                        g.Color = Red;
                        RotateRight(g);
                    }
                }
                else
                {
                    RBTreeNode<K, V> y = g.Left;
                    if (IsRed(y))
                    {
                        p.Color = Black;
                        y.Color = Black;
                        g.Color = Red;
                        z = g;
                    }
                    else
                    {
                        if (z == p.Left)
                        {
                            z = p;
                            RotateRight(z);
                            p = z.Father;
                        }
                        p.Color = Black;
                        g.Color = Red;
                        RotateLeft(g);
                    }
                }
            }
            // Recoloring can leave the root red; making it black adds one black node to every path
            // and breaks no rule.
            root.Color = Black;
        }

        private void DeleteNode(RBTreeNode<K, V> z)
        {
            // y is the node taken out of the tree: z itself, or z's in-order successor whose key
            // and value then move into z.
            RBTreeNode<K, V> y = (z.Left == null || z.Right == null) ? z : FirstNode(z.Right);
            // y has at most one child: either it is z with one side empty, or it is a successor,
            // which has no left child. x is that child, or null.
            RBTreeNode<K, V> x = y.Left != null ? y.Left : y.Right;
            // Saved on its own because x may be null, and DeleteFixup still needs the node x hangs
            // under.
            RBTreeNode<K, V> xFather = y.Father;
            Replace(y, x);
            // Moving the successor's entry into z keeps z's node in the tree, so only y is
            // unlinked.
            if (y != z)
            {
                z.Key = y.Key;
                z.Value = y.Value;
            }
            // Removing a red node leaves every path's black count unchanged; removing a black one
            // leaves the paths through x one short.
            if (y.Color == Black)
            {
                DeleteFixup(x, xFather);
            }
        }

        /// <summary>
        /// x carries an extra black. While x is black and not the root, w is x's sibling; it cannot
        /// be null, because the sibling side holds at least one more black node than x's side. A
        /// red w is rotated away so the sibling turns black. A black w with two black children
        /// turns red, and the extra black moves up to father. Otherwise, if only the near nephew is
        /// red, w is rotated first; then one rotation at father, with w taking father's color,
        /// settles everything.
        /// </summary>
        private void DeleteFixup(RBTreeNode<K, V> x, RBTreeNode<K, V> father)
        {
            // A null x counts as black, so the loop also runs when the removed node had no child;
            // removing the only node leaves x and root both null, so the loop does not start.
            while (x != root && !IsRed(x))
            {
                if (x == father.Left)
                {
                    RBTreeNode<K, V> w = father.Right;
                    if (IsRed(w))
                    {
                        w.Color = Black;
                        father.Color = Red;
                        RotateLeft(father);
                        w = father.Right;
                    }
                    if (!IsRed(w.Left) && !IsRed(w.Right))
                    {
                        w.Color = Red;
                        x = father;
                        father = x.Father;
                    }
                    else
                    {
                        if (!IsRed(w.Right))
                        {
                            w.Left.Color = Black;
                            w.Color = Red;
                            RotateRight(w);
                            w = father.Right;
                        }
                        w.Color = father.Color;
                        father.Color = Black;
                        w.Right.Color = Black;
                        RotateLeft(father);
                        // Setting x to root ends the loop, and the last step then blackens the
                        // root.
                        x = root;
                        father = null;
                    }
                }
                else
                {
                    RBTreeNode<K, V> w = father.Left;
                    if (IsRed(w))
                    {
                        w.Color = Black;
                        father.Color = Red;
                        RotateRight(father);
                        w = father.Left;
                    }
                    if (!IsRed(w.Right) && !IsRed(w.Left))
                    {
                        w.Color = Red;
                        x = father;
                        father = x.Father;
                    }
                    else
                    {
                        if (!IsRed(w.Left))
                        {
                            w.Right.Color = Black;
                            w.Color = Red;
                            RotateLeft(w);
                            w = father.Left;
                        }
                        w.Color = father.Color;
                        father.Color = Black;
                        w.Left.Color = Black;
                        RotateRight(father);
                        x = root;
                        father = null;
                    }
                }
            }
            // A red x absorbs the extra black here; a null x needs nothing.
            if (x != null)
            {
                x.Color = Black;
            }
        }
    }
}
