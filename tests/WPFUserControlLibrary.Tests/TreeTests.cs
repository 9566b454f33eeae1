/*
 * Checks ObservableCollectionAdv. InsertRange and RemoveRange add and take items at the given
 * index, and each call raises a single Reset CollectionChanged event instead of one event per
 * item.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using WPFUserControlLibrary.Tree;
using Xunit;

namespace WPFUserControlLibrary.Tests
{
    public class TreeTests
    {
        [Fact]
        public void InsertRangeAndRemoveRangeKeepTheRowsInPlaceWithOneReset()
        {
            var rows = new ObservableCollectionAdv<string> { "a", "d" };
            var events = new List<NotifyCollectionChangedAction>();
            rows.CollectionChanged += (sender, e) => events.Add(e.Action);

            rows.InsertRange(1, new[] { "b", "c" });
            Assert.Equal(new[] { "a", "b", "c", "d" }, rows);

            // Removes two items from index 1, which are "b" and "c".
            rows.RemoveRange(1, 2);
            Assert.Equal(new[] { "a", "d" }, rows);

            Assert.Equal(new[] { NotifyCollectionChangedAction.Reset, NotifyCollectionChangedAction.Reset }, events.ToArray());
        }
    }
}
