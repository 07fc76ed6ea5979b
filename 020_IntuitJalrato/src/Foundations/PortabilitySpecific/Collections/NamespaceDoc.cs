/*
 * Enumerates an RBTree's keys in sorted order, following Father links rather than keeping a stack.
 * The enumerator starts on the leftmost node but reports nothing until the first MoveNext. After
 * Invalidate is called, Current, MoveNext and Reset throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{
	internal class NamespaceDoc
	{
	}	

    [Serializable]
    internal class RBTreeEnumerator<K, V> : IEnumerator<K>, IDisposable, IEnumerator
    {
		private RBTreeNode<K, V> current;
		private RBTree<K, V> tree;
	    private bool started;
	    /// <summary>
	    /// Cleared by Invalidate and checked first by Current, MoveNext and Reset.
	    /// </summary>
	    private bool isValid;

		internal RBTreeEnumerator(RBTree<K, V> t)
		{
			tree = t;
			started = false;
		    isValid = true;
			// init: go to the leftmost node in the tree
			current = tree.root;
			if (current != null)
				while (current.Left != null)
					current = current.Left;
		}

	    public K Current
		{
			get
			{
			    if (!isValid)
			        throw new InvalidOperationException("The RBTree was modified after the enumerator was created");

			    if (!started)
					throw new InvalidOperationException("Before first element");
				if (current == null)
					throw new InvalidOperationException("After last element");
				return current.Key;
			}
		}

	    object IEnumerator.Current
	    {
	        get
	        {
	            return ((IEnumerator<K>)this).Current;
	        }
	    }

	    void IDisposable.Dispose()
	    {
	    }

        public bool MoveNext()
		{
            if (!isValid)
                throw new InvalidOperationException("The RBTree was modified after the enumerator was created");

            // The first call only marks the start, since current already sits on the smallest key;
            // an empty tree returns false.
            if (!started)
			{
				started = true;
				return current != null;
			}
			if (current == null)
				return false;

			// In tree 2(1,3), from 1 the climb stops at 2. From 3 it climbs through 2 to null,
			// which ends the walk.
			if (current.Right == null)
			{
				// got to the lowest node "to the right"
				RBTreeNode<K, V> last;
				do
				{
					last = current;
					current = current.Father;
				} while (current != null && current.Right == last);
			}
			else
			{
				// With a right subtree, the successor is that subtree's leftmost node.
				current = current.Right;
				while (current.Left != null)
					current = current.Left;
			}

			return current != null;
		}

		public void Reset()
		{
            if (!isValid)
                throw new InvalidOperationException("The RBTree was modified after the enumerator was created");

            // Repeats the constructor's positioning so the next MoveNext starts again at the
            // smallest key.
            started = false;
            // init: go to the leftmost node in the tree
            current = tree.root;
            if (current != null)
                while (current.Left != null)
                    current = current.Left;
		}

	    internal void Invalidate()
	    {
            isValid = false;
	    }
    }
}
