/*
 * An abstract window that lets the user pick from a list of arbitrary objects. The constructor
 * wraps each object in a SelectionItem that carries selected and mandatory flags and a reference
 * to the window. Each item's IsVisible comes from Filter and ListSelected. SelectedItems is
 * computed from the IsSelected flags, and its change notification goes through a
 * DeferredMethodCall rather than being raised directly. The Select and Cancel buttons first raise
 * routed events, and a handler that marks its event Handled stops the window from closing. Derived
 * windows supply the list box through ExtendedListBox.
 */
using Talnonex.Utilities;
using Talnonex.Utilities.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WPFCustomControlLibrary;
using WPFCustomControlLibrary.Helpers;

namespace WPFUserControlLibrary
{
    public abstract class ItemsSelectionWndBase : Window, IItemsSelector, INotifyPropertyChanged
    {
        /// <summary>
        /// OnIsSelectedChanged invokes this rather than raising PropertyChanged for SelectedItems
        /// itself.
        /// </summary>
        private DeferredMethodCall NotifySelectedItemsChanged;

        protected ItemsSelectionWndBase(IEnumerable<object> items, ItemsSelectionMode selectionMode = ItemsSelectionMode.Multiple, IEnumerable<object> preselectedItems = null, 
            IEnumerable<object> mandatoryItems = null, Func<object, string> funcItemToStringConverter = null)
        {
            SelectionMode = selectionMode;

            List<SelectionItem> list = new List<SelectionItem>();
            foreach (var item in items)
            {
                // Contains uses the items' default equality. An item listed as mandatory starts
                // selected even when it is not preselected, and preselected objects that are
                // absent from items are ignored.
                bool isSelected = preselectedItems != null && preselectedItems.Contains(item);
                bool isMandatory = mandatoryItems != null && mandatoryItems.Contains(item);
                // Duplicate entries in items each get their own SelectionItem.
                list.Add(new SelectionItem(item, isSelected || isMandatory, isMandatory, true, this));
            }
            Items = new ObservableCollection<SelectionItem>(list);

            FuncItemToStringConverter = funcItemToStringConverter;

            // Ctrl+A runs SelectAll, which calls SelectDeselectAll with no preference (null) and
            // leaves the decision to the list box.
            InputBindings.Add(new KeyBinding(ApplicationCommands.SelectAll, new KeyGesture(Key.A, ModifierKeys.Control)));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.SelectAll,
                (_sender, _e) => { SelectDeselectAll(); }));

            // filter starts as null, so assigning "*" counts as a change and runs ApplyFilter.
            // Every item's IsVisible is therefore set before the window is shown.
            Filter = "*";
            NotifySelectedItemsChanged = new DeferredMethodCall(100, () =>
            {
                OnPropertyChanged(nameof(SelectedItems));
            }, true);
        }

        /// <summary>
        /// Direct routing means only handlers attached to this window receive the event.
        /// </summary>
        public static readonly RoutedEvent SelectBtnClickEvent = EventManager.RegisterRoutedEvent("SelectBtnClick", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ItemsSelectionWndBase));
        public event RoutedEventHandler SelectBtnClick
        {
            add { AddHandler(SelectBtnClickEvent, value); }
            remove { RemoveHandler(SelectBtnClickEvent, value); }
        }
        public static readonly RoutedEvent CancelBtnClickEvent = EventManager.RegisterRoutedEvent("CancelBtnClick", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ItemsSelectionWndBase));
        public event RoutedEventHandler CancelBtnClick
        {
            add { AddHandler(CancelBtnClickEvent, value); }
            remove { RemoveHandler(CancelBtnClickEvent, value); }
        }


        public ItemsSelectionMode SelectionMode { get; }
        public ObservableCollection<SelectionItem> Items { get; }
        /// <summary>
        /// Recomputed on every enumeration, in the same order as Items.
        /// </summary>
        public IEnumerable<object> SelectedItems => Items.Where(item => item.IsSelected).Select(item => item.Data);
        /// <summary>
        /// SingleOrDefault returns null when nothing is selected and throws
        /// InvalidOperationException when more than one item is selected.
        /// </summary>
        public object SelectedItem => SelectedItems.SingleOrDefault();
        public Func<object, string> FuncItemToStringConverter { get; }

        private string filter;
        public string Filter
        {
            get => filter;
            set
            {
                // SetField returns true only when the value changes, so assigning the same filter
                // again does not rescan the items.
                if (SetField(ref filter, value))
                    ApplyFilter();
            }
        }

        private bool listSelected;
        public bool ListSelected
        {
            get => listSelected;
            set
            {
                // Turning this on or off rescans every item, because visibility depends on it.
                if (SetField(ref listSelected, value))
                    ApplyFilter();
            }
        }

        protected abstract MListBoxWithCheckboxes ExtendedListBox { get; }

        private void SelectDeselectAll(bool? selectAll = null) => ExtendedListBox.SelectDeselectAll(selectAll, false);

        protected void SelectItem(SelectionItem itemToBeSelected) => itemToBeSelected.IsSelected = true;

        protected void DeselectItem(SelectionItem itemToBeDeselected) => itemToBeDeselected.IsSelected = false;

        private void ApplyFilter()
        {
            foreach (var item in Items)
            {
                SetItemVisibility(item);
            }
        }

        /// <summary>
        /// Only the changed item's visibility is recomputed, because with ListSelected on,
        /// deselecting an item hides it.
        /// </summary>
        public virtual void OnIsSelectedChanged(SelectionItem item)
        {
            SetItemVisibility(item);
            NotifySelectedItemsChanged.Invoke();
        }

        private void SetItemVisibility(SelectionItem item)
        {
            // With ListSelected on, only selected items can stay visible; the wildcard is matched
            // case-insensitively against the text the list shows, the item's ToString().
            bool shownBySelection = !ListSelected || item.IsSelected;
            item.IsVisible = shownBySelection && Wildcard.IsMatch(item.ToString(), Filter, RegexOptions.IgnoreCase, true);
        }

        /// <summary>
        /// The args are returned so that the caller can read Handled after all handlers have run.
        /// </summary>
        private RoutedEventArgs RaiseSelectBtnClickEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(SelectBtnClickEvent);
            RaiseEvent(args);
            return args;
        }

        private RoutedEventArgs RaiseCancelBtnClickEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(CancelBtnClickEvent);
            RaiseEvent(args);
            return args;
        }

        protected void BtnSelect_Click(object sender, RoutedEventArgs e)
        {
            // If any handler set Handled, the window stays open and DialogResult is left
            // unchanged.
            if (RaiseSelectBtnClickEvent().Handled) return;
            // DialogResult true tells the caller of ShowDialog that the user confirmed the choice.
            DialogResult = true;
            Close();
        }

        protected void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (RaiseCancelBtnClickEvent().Handled) return;
            // Clears the selection through the list box before closing.
            SelectDeselectAll(selectAll: false);
            Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Uses the default equality comparer. On an equal value it returns false and raises
        /// nothing. Otherwise it stores the value, raises PropertyChanged for the property and then
        /// for each name in affectedProperties, and returns true. For example, setting Filter from
        /// "*" to "a*" stores "a*", raises "Filter" and returns true.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null, params string[] affectedProperties)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            if (affectedProperties != null)
                foreach (string affectedProperty in affectedProperties)
                    OnPropertyChanged(affectedProperty);

            return true;
        }
    }
}
