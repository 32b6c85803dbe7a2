/*
 * Checks the Ixtarex set types: OrderedSet sorted by a comparer, UnorderedSet and LinkedHashSet
 * kept in insertion order, the untyped ILinkedList and ISet views, and ConcurrentHashSet. Several
 * tests change a set during foreach and check which items the running enumeration still meets. The
 * expected sequences thus encode the rules for items added or removed ahead of, at or behind the
 * current place. A small extension at the end turns a non-generic enumerator into a sequence for
 * comparing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Collections;
using Xunit;

namespace Tests.Collections
{
    public class SetTests
    {
        [Fact]
        public void OrderedSet_KeepsItsItemsInComparerOrder()
        {
            // A fixed seed keeps the shuffled insertion order the same on every run.
            var random = new Random(11);
            var items = Enumerable.Range(0, 200).OrderBy(i => random.Next()).ToList();
            // The comparer reverses the usual order, so the set holds its items from largest to
            // smallest.
            var set = new OrderedSet<int>(Comparer<int>.Create((a, b) => b.CompareTo(a)));

            foreach (var i in items)
                Assert.True(set.Add(i));
            // Adding an item that is already present returns false.
            Assert.False(set.Add(items[0]));
            foreach (var i in items.Where(i => i % 3 == 0))
                Assert.True(set.Remove(i));
            // 3 went with the other multiples of three, so this Remove returns false before 3 is
            // put back.
            Assert.False(set.Remove(3));
            set.Add(3);

            // The expected contents are every number not divisible by 3 plus 3 itself, largest
            // first.
            var expected = items.Where(i => i % 3 != 0).Append(3).OrderByDescending(i => i).ToArray();
            Assert.Equal(expected, set.ToArray());
            Assert.Equal(expected.Length, set.Count);
        }

        [Fact]
        public void OrderedSet_MayBeChangedWhileEnumerated()
        {
            var set = new OrderedSet<int>();
            foreach (var i in new[] { 7, 1, 5, 3 })
                set.Add(i);
            var seen = new List<int>();

            foreach (var i in set)
            {
                seen.Add(i);
                // Trace over 1, 3, 5, 7: at 3, the new 0 sorts before 3 and is never met, the
                // unmet 5 is skipped, and 4 after 3 is met next; at 4, removing it and adding 9
                // leaves the walk to go on with 7 and then 9.
                if (i == 3)
                {
                    set.Add(0);      // before the last item met: not met
                    set.Remove(5);   // one not met yet
                    set.Add(4);      // after the last item met: met
                }
                if (i == 4)
                {
                    set.Remove(4);   // the current item: the enumeration goes on after 3
                    set.Add(9);
                }
            }

            Assert.Equal(new[] { 1, 3, 4, 7, 9 }, seen);
            Assert.Equal(new[] { 0, 1, 3, 7, 9 }, set.ToArray());

            // Clear ends a running enumeration.
            seen.Clear();
            foreach (var i in set)
            {
                seen.Add(i);
                // Only 0 is seen before the set empties.
                set.Clear();
            }
            Assert.Equal(new[] { 0 }, seen);
            Assert.Empty(set);
        }

        [Fact]
        public void UnorderedSet_AddsAtTheBackAndMayBeChangedWhileEnumerated()
        {
            // A repeated item moves to the back, so a, b, a, c gives b, a, c.
            var set = new UnorderedSet<string>(new[] { "a", "b", "a", "c" });
            Assert.Equal(new[] { "b", "a", "c" }, set.ToArray());

            Assert.False(set.Add("b"));
            // Adding an existing item returns false yet still moves it to the back, so b, a, c
            // becomes a, c, b.
            Assert.Equal(new[] { "a", "c", "b" }, set.ToArray());

            var seen = new List<string>();
            // Trace over a, c, b: at a, removing a and the unmet c and adding d at the back leaves
            // the walk to meet b and then d.
            foreach (var s in set)
            {
                seen.Add(s);
                if (s == "a")
                {
                    set.Remove("a");
                    set.Remove("c");
                    set.Add("d");
                }
            }

            Assert.Equal(new[] { "a", "b", "d" }, seen);
            Assert.Equal(new[] { "b", "d" }, set.ToArray());
            Assert.False(set.Remove("a"));
        }

        [Fact]
        public void LinkedHashSet_KeepsInsertionOrderAndMovesAReAddedItemLast()
        {
            var set = new LinkedHashSet<string>();
            set.AddLast("a");
            set.AddLast("b");
            set.AddLast("c");
            // Re-adding a moves it behind c instead of keeping it at the front.
            set.AddLast("a");

            Assert.Equal(new[] { "b", "c", "a" }, set.ToArray());
            Assert.True(set.Remove("c"));
            Assert.False(set.Remove("c"));
            Assert.False(set.Contains("c"));
            Assert.Equal(new[] { "b", "a" }, set.ToArray());
            Assert.Equal(2, set.Count);
        }

        [Fact]
        public void UntypedViews_AddAndRemoveThroughTheTypedCollections()
        {
            ILinkedList list = new Ixtarex.Collections.LinkedList<int>();
            list.AddItemLast(2);
            list.AddItemFirst(1);
            // AddItemFirst put 1 ahead of the earlier 2.
            Assert.Equal(1, list.FirstItem);
            Assert.True(list.RemoveItem(2));
            // The view's enumerator is non-generic, so the extension below turns it into a
            // sequence of objects.
            Assert.Equal(new object[] { 1 }, list.GetEnumerator().ToEnumerable().ToArray());

            Ixtarex.Collections.ISet hashSet = new Ixtarex.Collections.HashSet<string>();
            Assert.True(hashSet.AddItem("x"));
            // A duplicate gives false through the untyped view as well.
            Assert.False(hashSet.AddItem("x"));
            Assert.True(hashSet.RemoveItem("x"));
            Assert.Empty((IEnumerable<string>)hashSet);

            Ixtarex.Collections.ISet sortedSet = new Ixtarex.Collections.SortedSet<int>();
            sortedSet.AddItem(2);
            sortedSet.AddItem(1);
            Assert.False(sortedSet.RemoveItem(3));
            // The sorted set yields 1 and then 2, whatever order they went in.
            Assert.Equal(new[] { 1, 2 }, (IEnumerable<int>)sortedSet);
        }

        [Fact]
        public void ConcurrentHashSet_EnumeratesItsMembers()
        {
            var set = new ConcurrentHashSet<int>(new[] { 3, 1, 2 });

            // The enumeration order is not asserted, so the items are sorted before comparing.
            Assert.Equal(new[] { 1, 2, 3 }, set.OrderBy(i => i).ToArray());
            set.Clear();
            Assert.Empty(set);
        }

        [Fact]
        public void ConcurrentHashSet_KeepsARepeatedItemOnce()
        {
            var set = new ConcurrentHashSet<int>(new[] { 2, 1, 2 });

            // The repeated 2 in the source counts once.
            Assert.Equal(2, set.Count);
            Assert.Equal(new[] { 1, 2 }, set.OrderBy(i => i).ToArray());
        }
    }

    static class EnumeratorExtensions
    {
        /// <summary>
        /// Walks the enumerator lazily from its current place; the enumerator is used up, so the
        /// returned sequence yields items only on its first pass.
        /// </summary>
        public static IEnumerable<object> ToEnumerable(this System.Collections.IEnumerator enumerator)
        {
            while (enumerator.MoveNext())
                yield return enumerator.Current;
        }
    }
}
