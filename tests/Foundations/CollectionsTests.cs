/*
 * Tests the portable collections made by SpcfFactory, along with a red-black tree. Each test
 * builds a structure, changes it, then reads it back through its iterator or properties and
 * compares the result with known values or a plain .NET collection. The tree test also checks the
 * tree's shape after every step with a recursive black-height walk.
 */
using System;
using System.Collections.Generic;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Collections;
using Xunit;

namespace Tests.Foundations
{
    public class CollectionsTests
    {
        [Fact]
        public void ATreeMapFromTheFactoryKeepsItsKeysInOrder()
        {
            // Keys go in scrambled as 5, 1, 4, 2, 3. Adding an existing key replaces its value and
            // returns the old one, so adding 4 again yields v4.
            SpcfTreeMap<int, string> map = SpcfFactory.Instance.CreateTreeMap<int, string>();
            foreach (int k in new[] { 5, 1, 4, 2, 3 })
            {
                map.Add(k, "v" + k);
            }
            Assert.Equal("v4", map.Add(4, "four"));
            map.Remove(1);

            var keys = new List<int>();
            // The iterator walks keys in ascending order, so after 1 is removed the list reads 2,
            // 3, 4, 5.
            ISpcfIterator<int> it = map.KeyList.Iterator;
            while (it.HasNext())
            {
                keys.Add(it.Next());
            }
            Assert.Equal(new[] { 2, 3, 4, 5 }, keys);
            Assert.Equal(2, map.FirstKey());
            Assert.Equal("four", map.GetItem(4));
        }

        // Many inserts and removals in a scrambled order exercise every rebalancing case; the
        // tree must stay ordered, sized and red-black (no red node with a red child, equal black
        // heights).
        [Fact]
        public void TheRedBlackTreeStaysBalancedAndOrderedThroughInsertsAndRemovals()
        {
            var tree = new RBTree<int, int>();
            var expected = new SortedSet<int>();
            // A fixed seed replays the same 2000 operations on every run. Keys are drawn from 0 to
            // 299, so a key already present is often drawn again and removed.
            var random = new Random(7);
            for (int i = 0; i < 2000; i++)
            {
                int k = random.Next(300);
                if (expected.Contains(k))
                {
                    // Remove returns the stored value, which the test always sets to twice the
                    // key.
                    Assert.Equal(k * 2, tree.Remove(k));
                    expected.Remove(k);
                }
                else
                {
                    tree.Add(k, k * 2);
                    expected.Add(k);
                }
                // Checking after every operation catches a broken tree at the step that broke it;
                // the returned height is not used.
                BlackHeight(tree.root);
            }
            Assert.Equal(expected.Count, tree.Count);
            // Enumerating the tree yields its keys in ascending order, the same sequence as the
            // SortedSet.
            Assert.Equal(expected, new List<int>(tree));
            // A duplicate key is rejected with ArgumentException rather than having its value
            // replaced.
            Assert.Throws<ArgumentException>(() => tree.Add(expected.Min, 0));
        }

        /// <summary>
        /// Returns the black height of a subtree, counting a null child as one black node, and
        /// asserts that both sides agree. Color true means black and false means red. For example,
        /// a black root with two red leaves gives 1 for each null child, 1 for each red leaf, then
        /// 2 for the root.
        /// </summary>
        private static int BlackHeight(RBTreeNode<int, int> n)
        {
            if (n == null)
            {
                return 1;
            }
            if (!n.Color)
            {
                Assert.True(n.Left == null || n.Left.Color, "red node with a red child");
                Assert.True(n.Right == null || n.Right.Color, "red node with a red child");
            }
            int left = BlackHeight(n.Left);
            Assert.Equal(left, BlackHeight(n.Right));
            return left + (n.Color ? 1 : 0);
        }

        [Fact]
        public void AStringBuilderFromTheFactoryEditsInPlace()
        {
            SpcfStringBuilder sb = SpcfFactory.Instance.CreateStringBuilder("abbbc");
            // Traced step by step: abbbc becomes abbbc1, then xabbbc1; the pattern b+ turns bbb
            // into B, giving xaBc1; deleting index 0 leaves aBc1.
            sb.Append(1).Insert(0, "x").ReplaceAll("b+", "B").DeleteCharAt(0);
            Assert.Equal("aBc1", sb.ToString());
            Assert.Equal(4, sb.Length);
        }

        // A new key goes to the end, a key put again keeps its place, a removed key leaves the order.
        [Fact]
        public void ALinkedHashMapKeepsTheOrderOfFirstInsertion()
        {
            SpcfLinkedHashMap<string, int> map = SpcfFactory.Instance.CreateLinkedHashMap<string, int>();
            map.Add("b", 1);
            map.Add("a", 2);
            map.Add("c", 3);
            // Adding b again returns the old 1 and keeps b in first place.
            Assert.Equal(1, map.Add("b", 10));
            Assert.Equal(2, map.Remove("a"));

            var keys = new List<string>();
            var values = new List<int>();
            for (ISpcfIterator<string> it = map.KeyList.Iterator; it.HasNext();) keys.Add(it.Next());
            for (ISpcfIterator<int> it = map.ValueList.Iterator; it.HasNext();) values.Add(it.Next());
            Assert.Equal(new[] { "b", "c" }, keys);
            Assert.Equal(new[] { 10, 3 }, values);
            Assert.Equal(2, map.Size);
        }

        // A key view taken before AddAll still shows the pairs it added.
        [Fact]
        public void AHashMapKeyViewShowsThePairsAddedByAddAll()
        {
            SpcfHashMap<string, int> map = SpcfFactory.Instance.CreateHashMap<string, int>();
            map.Add("a", 1);
            SpcfCollection<string> keys = map.KeyList;
            SpcfHashMap<string, int> more = SpcfFactory.Instance.CreateHashMap<string, int>();
            more.Add("b", 2);

            // AddAll changes the map after the key view was taken, so the view must track the map
            // rather than hold a copy.
            map.AddAll(more);

            Assert.Equal(2, keys.Size);
            Assert.True(keys.Contains("b"));
        }
    }
}
