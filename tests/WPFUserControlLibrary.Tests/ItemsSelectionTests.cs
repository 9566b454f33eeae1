/*
 * Checks SelectionItem against a recording IItemsSelector owner. A mandatory item cannot be
 * unselected, and only real changes of IsSelected reach the owner's OnIsSelectedChanged. ToString
 * uses the owner's converter when one is set, and the data's own text otherwise.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace WPFUserControlLibrary.Tests
{
    public class ItemsSelectionTests
    {
        /// <summary>
        /// Records the items whose selection changed, as the dialog is told of them.
        /// </summary>
        private class TestSelector : IItemsSelector
        {
            public Func<object, string> FuncItemToStringConverter { get; set; }
            public List<SelectionItem> Changed { get; } = new List<SelectionItem>();
            public void OnIsSelectedChanged(SelectionItem item) => Changed.Add(item);
        }

        [Fact]
        public void MandatoryItemStaysSelectedAndChangesReachTheOwner()
        {
            var owner = new TestSelector();
            var mandatory = new SelectionItem("a", false, true, true, owner);
            var optional = new SelectionItem("b", true, false, true, owner);
            // This item starts selected even though it is built with false in second place, unlike
            // optional.
            Assert.True(mandatory.IsSelected);

            // This is ignored and never reported, so Changed never holds mandatory.
            mandatory.IsSelected = false;
            optional.IsSelected = false;
            // Setting the same value again is not reported, so optional appears in Changed only
            // once.
            optional.IsSelected = false;

            Assert.True(mandatory.IsSelected);
            Assert.False(optional.IsSelected);
            Assert.Equal(new[] { optional }, owner.Changed);
        }

        [Fact]
        public void ItemShowsTheOwnersConverterTextOrItsData()
        {
            var owner = new TestSelector();
            var item = new SelectionItem(42, false, false, true, owner);
            Assert.Equal("42", item.ToString());

            // The converter is read on each ToString call, so setting it after the item is built
            // still takes effect.
            owner.FuncItemToStringConverter = data => $"#{data}";

            Assert.Equal("#42", item.ToString());
        }
    }
}
