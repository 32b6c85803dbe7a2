/*
 * Checks the event order and enumeration rules of ObservableList and ObservableHashSet. Each test
 * attaches handlers that write one short log line per event, makes changes, and compares the log
 * with an expected sequence. The exact order of changing, before, after and changed events is
 * therefore part of what is asserted. One test passes an ICollectionObserver to the list in place
 * of event handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Collections;
using Xunit;

namespace Tests.Collections
{
    public class ObservableTests
    {
        [Fact]
        public void ObservableList_RaisesEventsAroundEachChangeAndFindsItems()
        {
            var list = new ObservableList<string>();
            var log = new List<string>();
            list.Changing += () => log.Add("changing");
            list.Changed += () => log.Add("changed");
            list.BeforeItemAdded += e => log.Add($"before+{e.Item}@{e.Index}");
            list.ItemAdded += e => log.Add($"+{e.Item}@{e.Index}");
            list.BeforeItemRemoved += e => log.Add($"before-{e.Item}@{e.Index}");
            list.ItemRemoved += e => log.Add($"-{e.Item}@{e.Index}");

            list.Add("a");
            list.Insert(0, "b");
            // Each change is wrapped in changing and changed, with the before event ahead of the
            // item event, both carrying the index where the item lands; Insert(0) reports index 0
            // even though a is already there.
            Assert.Equal(new[] { "changing", "before+a@0", "+a@0", "changed", "changing", "before+b@0", "+b@0", "changed" }, log);
            Assert.Equal(new[] { "b", "a" }, list.ToArray());
            Assert.True(list.Contains("a"));
            Assert.Equal(1, list.IndexOf("a"));

            log.Clear();
            Assert.True(list.Remove("a"));
            // The second Remove finds nothing and returns false without writing to the log, which
            // holds only the first removal.
            Assert.False(list.Remove("a"));
            // a sat at index 1 behind b, so its events carry index 1.
            Assert.Equal(new[] { "changing", "before-a@1", "-a@1", "changed" }, log);

            log.Clear();
            list.Clear();
            Assert.Empty(list);
            // Clear reports each removed item inside a single changing/changed pair; with only b
            // left, that is one removal at 0.
            Assert.Equal(new[] { "changing", "before-b@0", "-b@0", "changed" }, log);
        }

        [Fact]
        public void ObservableList_EnumeratorFollowsRemovalsAndInsertsMadeWhileEnumerating()
        {
            var list = new ObservableList<int>(new[] { 1, 2, 3, 4, 5 });
            var seen = new List<int>();

            // Trace: 1 and 2 are met; at 2 the current item and the unmet 4 go and 6 is appended,
            // so the walk goes on with 3, 5 and 6; inserting 0 at the front at 3 shifts the items,
            // but the enumerator neither meets 0 nor repeats an item.
            foreach (var i in list)
            {
                seen.Add(i);
                if (i == 2)
                {
                    list.Remove(2);      // the current item
                    list.Remove(4);      // one not met yet
                    list.Add(6);         // behind the current place: met
                }
                if (i == 3)
                    list.Insert(0, 0);   // before it: not met
            }

            Assert.Equal(new[] { 1, 2, 3, 5, 6 }, seen);
            Assert.Equal(new[] { 0, 1, 3, 5, 6 }, list.ToArray());
        }

        class Observer : ICollectionObserver<int>
        {
            public List<string> Log = new List<string>();
            public void OnItemAdded(ObservableCollection<int> sender, int item, int index) => Log.Add($"+{item}@{index}");
            public void OnItemRemoved(ObservableCollection<int> sender, int item, int index) => Log.Add($"-{item}@{index}");
            public void OnBeforeItemAdded(ObservableCollection<int> sender, int item, int index) => Log.Add($"before+{item}@{index}");
            public void OnBeforeItemRemoved(ObservableCollection<int> sender, int item, int index) => Log.Add($"before-{item}@{index}");
        }

        [Fact]
        public void ObservableCollection_HandsChangesOnToItsObserver()
        {
            var observer = new Observer();
            // The observer given to the constructor receives the calls that event handlers would
            // otherwise get.
            var list = new ObservableList<int>(observer);

            list.Add(7);
            // Replacing through the indexer fires both before calls (add, then remove) ahead of
            // both after calls (add, then remove), all at index 0.
            list[0] = 8;

            Assert.Equal(new[] { "before+7@0", "+7@0", "before+8@0", "before-7@0", "+8@0", "-7@0" }, observer.Log);
        }

        [Fact]
        public void ObservableHashSet_AddAndRemoveRaiseTheirEventsOnce()
        {
            // The string given here is what the handlers receive as their sender.
            var set = new ObservableHashSet<int>("owner");
            var log = new List<string>();
            object sender = null;
            set.Changing += (s, e) => log.Add("changing");
            set.Changed += (s, e) => log.Add("changed");
            set.ItemAdded += (s, e) => { sender = s; log.Add($"+{e.Item}"); };
            set.ItemRemoved += (s, e) => log.Add($"-{e.Item}");

            ((ICollection<int>)set).Add(1);
            ((ICollection<int>)set).Add(1);
            // Adding through ICollection<int> raises changed before the item event and no
            // changing, and the duplicate 1 raises nothing at all.
            Assert.Equal(new[] { "changed", "+1" }, log);
            Assert.Equal("owner", sender);
            Assert.True(set.Contains(1));

            log.Clear();
            Assert.True(set.Remove(1));
            Assert.False(set.Remove(1));
            // Remove instead raises changing, then the item event, then changed; the second Remove
            // of the absent 1 returns false and raises nothing.
            Assert.Equal(new[] { "changing", "-1", "changed" }, log);
            Assert.Empty(set);
        }

        [Fact]
        public void ObservableHashSet_SetAlgebraReportsEachItemThatComesOrGoes()
        {
            var set = new ObservableHashSet<int>();
            var added = new List<int>();
            var removed = new List<int>();
            set.ItemAdded += (s, e) => added.Add(e.Item);
            set.ItemRemoved += (s, e) => removed.Add(e.Item);

            // Trace: the union adds 1, 2 and 3; the except removes 3; the intersect with {2, 4}
            // removes 1 and keeps 2; the symmetric except with {2, 5} removes 2 and adds 5,
            // leaving only 5, with one event per item in the order the operations run.
            set.UnionWith(new[] { 1, 2, 3 });
            set.ExceptWith(new[] { 3 });
            set.IntersectWith(new[] { 2, 4 });
            set.SymmetricExceptWith(new[] { 2, 5 });

            Assert.Equal(new[] { 1, 2, 3, 5 }, added);
            Assert.Equal(new[] { 3, 1, 2 }, removed);
            Assert.Equal(new[] { 5 }, set.ToArray());
            Assert.True(set.SetEquals(new[] { 5 }));
            // 5 alone is strictly inside {5, 6}.
            Assert.True(set.IsProperSubsetOf(new[] { 5, 6 }));
        }
    }
}
