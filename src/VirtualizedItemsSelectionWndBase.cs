using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using WPFCustomControlLibrary.Helpers;

namespace WPFUserControlLibrary
{
    /// <summary>
    /// Handles clicks itself and keeps the list box selection in step with each SelectionItem's
    /// IsSelected flag, including for containers realized while scrolling.
    /// </summary>
    public abstract class VirtualizedItemsSelectionWndBase: ItemsSelectionWndBase
    {
        protected VirtualizedItemsSelectionWndBase(IEnumerable<object> items, ItemsSelectionMode selectionMode = ItemsSelectionMode.Multiple, IEnumerable<object> preselectedItems = null,
            IEnumerable<object> mandatoryItems = null, Func<object, string> funcItemToStringConverter = null) : base(items, selectionMode, preselectedItems, mandatoryItems, funcItemToStringConverter)
        {
        }

        private SelectionItem LastSelectionItem;

        /// <summary>
        /// Mirrors list box selection changes onto the items' IsSelected flags.
        /// </summary>
        protected void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (var item in e.AddedItems)
                SelectItem(item as SelectionItem);

            foreach (var item in e.RemovedItems)
                DeselectItem(item as SelectionItem);

            e.Handled = true;
        }

        protected void ListBoxItem_MouseClick(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ListBoxItem listBoxItem)) return;
            if (!(listBoxItem.DataContext is SelectionItem currentSelectionItem)) return;

            bool ctrlPressed = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            bool shiftPressed = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            // A Shift click with no anchor yet is treated as a simple click and sets the anchor.
            if ((!ctrlPressed && !shiftPressed) || (!ctrlPressed && shiftPressed && LastSelectionItem == null))
            {
                // Neither Ctrl nor Shift is pressed (or it's a shift click and the LastSelectionItem is not defined) --> simple click
                // --> select the clicked item and deselect all other items
                Items.ToList().ForEach(item =>
                {
                    if (item == currentSelectionItem) SelectItem(item);
                    else DeselectItem(item);
                });

                LastSelectionItem = currentSelectionItem;
            }
            else if (ctrlPressed && !shiftPressed)
            {
                // Only Ctrl is pressed --> multiselect
                // --> just toggle the selection state of the clicked item
                if (currentSelectionItem.IsSelected) DeselectItem(currentSelectionItem);
                else SelectItem(currentSelectionItem);

                LastSelectionItem = currentSelectionItem;
            }
            else if (!ctrlPressed && shiftPressed)
            {
                // Only Shift is pressed --> extended selection
                int fromIdx = Items.IndexOf(LastSelectionItem);
                // The anchor is not moved here, so repeated Shift clicks all range from the same
                // item. Example: anchor at 2, click at 5 selects 2..5; a later click at 0 selects
                // 0..2.
                int toIdx = Items.IndexOf(currentSelectionItem);

                if (fromIdx > toIdx) (toIdx, fromIdx) = (fromIdx, toIdx);

                // --> select everything between the LastSelectionItem and the current one
                // --> and deselect all others
                int idx = 0;
                Items.ToList().ForEach(item =>
                {
                    // Hidden, filtered-out items inside the range are deselected as well.
                    if ((idx >= fromIdx) && (idx <= toIdx) && item.IsVisible) SelectItem(item);
                    else DeselectItem(item);
                    idx++;
                });
            }
            else if (ctrlPressed && shiftPressed)
            {
                // Both Ctrl and Shift are pressed --> extended multiselect
                int fromIdx = Items.IndexOf(LastSelectionItem);
                int toIdx = Items.IndexOf(currentSelectionItem);

                if (fromIdx > toIdx) (fromIdx, toIdx) = (toIdx, fromIdx);

                // --> Just select everything between the LastSelectionItem and the current one
                // --> and do NOT deselect the others
                int idx = 0;
                Items.ToList().ForEach(item =>
                {
                    // Items outside the range, and hidden items inside it, keep their current
                    // state.
                    if ((idx >= fromIdx) && (idx <= toIdx) && item.IsVisible) SelectItem(item);
                    idx++;
                });
            }

            listBoxItem.Focus();   // move "keyboard-focus" to the list-item

            e.Handled = true;
        }

        public override void OnIsSelectedChanged(SelectionItem item)
        {
            base.OnIsSelectedChanged(item);

            // Makes the list box re-read the selection of all items after any IsSelected change.
            ExtendedListBox.InvalidateAllSelected();
        }

        /// <summary>
        /// Containers may be reused for other items while scrolling. Re-reading IsSelected from its
        /// binding keeps the rows in the viewport in step with the data; indexes with no realized
        /// container yield null.
        /// </summary>
        protected void ListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            for (int i = 0; i < listBox.Items.Count; i++)
            {
                ListBoxItem lbi = listBox.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (ViewportHelper.IsInViewport(lbi))
                {
                    lbi.GetBindingExpression(ListBoxItem.IsSelectedProperty).UpdateTarget();
                }
            }
        }
    }
}
