/*
 * Tests the observable collection views in Dorladex.Collections: how each one follows its source's
 * inserts, moves, replaces, removes and clears, when it re-checks an item whose properties
 * changed, and, for projecting views, how it disposes rows that leave. Item raises PropertyChanged
 * only for Value, and Row records whether it was disposed.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Dorladex.Collections;
using Xunit;

namespace Dorladex.Tests
{
    public class CollectionsTests
    {
        /// <summary>
        /// Name is fixed. Only setting Value raises PropertyChanged, naming Value.
        /// </summary>
        private sealed class Item : INotifyPropertyChanged
        {
            private int value;

            public Item(string name, int value)
            {
                Name = name;
                this.value = value;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public string Name { get; }

            public int Value
            {
                get { return value; }
                set { this.value = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value))); }
            }

            public override string ToString() => Name;
        }

        /// <summary>
        /// A projection target that records whether the view disposed it.
        /// </summary>
        private sealed class Row : IDisposable
        {
            public Row(Item item) { Item = item; }
            public Item Item { get; }
            public bool IsDisposed { get; private set; }
            public void Dispose() { IsDisposed = true; }
        }

        /// <summary>
        /// Joins item names with commas, so order can be compared as one string.
        /// </summary>
        private static string Names(System.Collections.Generic.IEnumerable<Item> items) => string.Join(",", items.Select(i => i.Name));

        [Fact]
        public void Filtered_FollowsSourceChangesInSourceOrder()
        {
            var source = new ObservableCollection<Item> { new Item("a", 1), new Item("b", 2), new Item("c", 3) };
            // The filter keeps odd values, so b (2) is left out.
            var filtered = new FilteredObservableCollection<Item>(source, i => i.Value % 2 == 1);
            Assert.Equal("a,c", Names(filtered));

            source.Insert(1, new Item("d", 5));
            // The source becomes e,a,d,b,c. Even e is left out, and d (5) sits between a and c in
            // source order.
            source.Insert(0, new Item("e", 4));
            Assert.Equal("a,d,c", Names(filtered));

            // Moves a from index 1 to the end, giving e,d,b,c,a.
            source.Move(1, 4);          // a to the end
            Assert.Equal("d,c,a", Names(filtered));

            // Index 1 holds d, so f (7) takes its place. Removing c leaves f,a.
            source[1] = new Item("f", 7);   // replaces d
            source.RemoveAt(source.IndexOf(source.First(i => i.Name == "c")));
            Assert.Equal("f,a", Names(filtered));

            source.Clear();
            Assert.Empty(filtered);
        }

        [Fact]
        public void Filtered_ItemStateIsFollowedOnlyOnRepopulateOrNamedProperty()
        {
            var a = new Item("a", 1);
            var b = new Item("b", 2);
            var source = new ObservableCollection<Item> { a, b };
            var plain = new FilteredObservableCollection<Item>(source, i => i.Value > 1);
            // Only the view given a property name re-checks an item when that property changes.
            var watching = new FilteredObservableCollection<Item>(source, i => i.Value > 1, nameof(Item.Value));

            // a becomes 3 and now passes. Only the watching view adds it, ahead of b in source
            // order.
            a.Value = 3;
            Assert.Equal("b", Names(plain));
            Assert.Equal("a,b", Names(watching));

            // Repopulate runs the filter again over the source, so the plain view catches up.
            plain.Repopulate();
            Assert.Equal("a,b", Names(plain));

            // After Dispose the view is empty and stays empty: neither b's change nor the added c
            // is taken in.
            watching.Dispose();
            b.Value = 0;
            source.Add(new Item("c", 9));
            Assert.Empty(watching);
        }

        [Fact]
        public void FilteredProjected_ProjectsPassingItemsAndDisposesTheOnesThatLeave()
        {
            var a = new Item("a", 1);
            var b = new Item("b", 2);
            var source = new ObservableCollection<Item> { a, b };
            var rows = new FilteredProjectedObservableCollection<Item, Row>(source, i => i.Value > 0, i => new Row(i), nameof(Item.Value));
            Assert.Equal(new[] { a, b }, rows.Select(r => r.Item));

            var rowA = rows[0];
            // a no longer passes, so its row is disposed and removed.
            a.Value = 0;
            Assert.True(rowA.IsDisposed);
            Assert.Equal(new[] { b }, rows.Select(r => r.Item));

            // a passes again, and a new row is placed before b, matching source order.
            a.Value = 5;
            Assert.Equal(new[] { a, b }, rows.Select(r => r.Item));

            var rowB = rows[1];
            // Removing an item from the source disposes its row.
            source.Remove(b);
            Assert.True(rowB.IsDisposed);

            // Disposing the view empties it.
            rows.Dispose();
            Assert.Empty(rows);
        }

        [Fact]
        public void FilteredProjected_FromSequenceCopiesOnceAndRepopulateFiltersAgain()
        {
            var items = new[] { new Item("a", 1), new Item("b", 2) };
            int threshold = 1;
            // The source is a plain array, so the view copies it once. The predicate reads
            // threshold, so changing threshold has no effect until Repopulate.
            var rows = new FilteredProjectedObservableCollection<Item, Row>(items, i => i.Value >= threshold, i => new Row(i));
            Assert.Equal(2, rows.Count);

            var old = rows.ToList();
            threshold = 2;
            // After Repopulate only b passes, and every earlier row is disposed, b's included, so
            // the surviving row is newly projected.
            rows.Repopulate();
            Assert.Equal(new[] { items[1] }, rows.Select(r => r.Item));
            Assert.All(old, r => Assert.True(r.IsDisposed));
        }

        [Fact]
        public void SortedFiltered_SortsByItemOrderAndFollowsSource()
        {
            var source = new ObservableCollection<int> { 5, 1, 4, 2 };
            // Items are sorted in ascending int order, and 4 is filtered out.
            var sorted = new SortedFilteredObservableCollection<int>(source, i => i != 4, null, null);
            Assert.Equal(new[] { 1, 2, 5 }, sorted);

            // Adding 3 and removing 1 keep the result sorted: 2,3,5.
            source.Add(3);
            source.Remove(1);
            Assert.Equal(new[] { 2, 3, 5 }, sorted);
        }

        [Fact]
        public void SortedFilteredProjected_FiltersOnSourceAndSortsOnProjection()
        {
            var a = new Item("a", 3);
            var b = new Item("b", 1);
            var c = new Item("c", 2);
            var source = new ObservableCollection<Item> { a, b, c };
            // The filter is re-run when Name changes and the sort when Value changes. The comparer
            // orders by Value, and the projection is the item itself.
            var rows = new SortedFilteredProjectedObservableCollection<Item, Item>(
                source,
                i => i.Name != "x",
                (x, y) => x.Value.CompareTo(y.Value),
                i => i,
                new[] { nameof(Item.Name) },
                new[] { nameof(Item.Value) });
            Assert.Equal("b,c,a", Names(rows));

            // b's Value becomes 9, which moves b to the end.
            b.Value = 9;
            Assert.Equal("c,a,b", Names(rows));

            // d (0) sorts first wherever it was inserted, and removing c leaves d,a,b.
            source.Insert(0, new Item("d", 0));
            source.Remove(c);
            Assert.Equal("d,a,b", Names(rows));
        }

        [Fact]
        public void Limited_KeepsTheFirstItemsAndRefills()
        {
            var source = new ObservableCollection<int> { 1, 2, 3, 4 };
            // Only the first two source items are shown.
            var limited = new LimitedObservableCollection<int>(source) { MaximumNumberOfItems = 2 };
            Assert.Equal(new[] { 1, 2 }, limited);

            // Inserting at the front pushes 2 out of the first two.
            source.Insert(0, 0);
            Assert.Equal(new[] { 0, 1 }, limited);

            // Removing 1 lets 2 back in. The 5 added at the end stays outside the limit.
            source.RemoveAt(1);
            source.Add(5);
            Assert.Equal(new[] { 0, 2 }, limited);

            // Raising the limit past the source's size shows the whole source.
            limited.MaximumNumberOfItems = 10;
            Assert.Equal(source, limited);
        }
    }
}
