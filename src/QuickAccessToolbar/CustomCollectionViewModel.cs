/*
 * Keeps two lists of toolbar items: Available, every source item in OrderIdx order, and Current,
 * the chosen items in display order. The constructor sorts the source, then Init renumbers
 * OrderIdx and fills Available. Items enter Current as instances taken from Available or from a
 * caller's list, and are then reordered or removed by index or by selected items. Removal and
 * IndexOf go through ItemViewModelBase.Equals, so command items match by Id while separators match
 * only by reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Talnonex.Utilities.Extensions;
using JetBrains.Annotations;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
    public abstract class CustomCollectionViewModel
    {
        protected ObservableCollection<ItemViewModelBase> Source { get; }
        protected readonly ObservableCollection<ItemViewModelBase> _available;
        protected readonly ObservableCollection<ItemViewModelBase> _current;

        [UsedImplicitly]
        public ObservableCollection<ItemViewModelBase> Available => _available;

        [UsedImplicitly]
        public ObservableCollection<ItemViewModelBase> Current => _current;

        protected CustomCollectionViewModel(IEnumerable<ItemViewModelBase> source)
        {
            // OrderBy is a stable sort, so items with equal OrderIdx keep their source order
            // before Init renumbers them.
            Source = new ObservableCollection<ItemViewModelBase>(source.OrderBy(i => i.OrderIdx));
            _available = new ObservableCollection<ItemViewModelBase>();
            _current = new ObservableCollection<ItemViewModelBase>();
            // Init is virtual and is called here, so a derived override runs inside this base
            // constructor.
            Init();
        }

        [UsedImplicitly]
        public IEnumerable<string> SelectedItems
        {
            // Lazy projection: each enumeration reads Current as it is at that moment, not a
            // snapshot.
            get => _current.Select(i => i.Id);
            [UsedImplicitly]
            set
            {
                // Current is cleared before the null check, so null leaves it empty; each id is
                // looked up in Available, unknown ids are skipped, and a repeated id adds the same
                // Available instance again.
                _current.Clear();
                if (value == null)
                {
                    return;
                }

                foreach (string item in value)
                {
                    ItemViewModelBase res = _available.FirstOrDefault(i => i.Id == item);
                    if (res != null)
                    {
                        _current.Add(res);
                    }
                }
            }
        }

        [UsedImplicitly]
        public void AddCurrentItem(string id)
        {
            // No duplicate check: calling this twice with one id puts the same instance in Current
            // twice.
            ItemViewModelBase av = GetAvailableItemById(id);
            if (av != null)
            {
                _current.Add(av);
            }
        }

        [UsedImplicitly]
        public void RemoveCurrentItem(string id)
        {
            ItemViewModelBase cur = GetCurrentItemById(id);
            if (cur != null)
            {
                _current.Remove(cur);
            }
        }

        [UsedImplicitly]
        public ItemViewModelBase GetCurrentItemById(string id) => _current.FirstOrDefault(item => string.Equals(item.Id, id));

        [UsedImplicitly]
        public ItemViewModelBase GetAvailableItemById(string id) => _available.FirstOrDefault(item => string.Equals(item.Id, id));

        #region helper methods

        protected virtual void Init()
        {
            // Both lists are cleared so a repeated Init rebuilds them from Source instead of
            // appending.
            _available.Clear();
            _current.Clear();
            for (int i = 0; i < Source.Count; i++)
            {
                ItemViewModelBase item = Source[i];
                // OrderIdx becomes the item's position in the sorted Source, e.g. source values 5,
                // 9, 20 become 0, 1, 2.
                item.OrderIdx = i;
                _available.Add(item);
            }
        }

        public virtual void Add(int idx)
        {
            // Adds only when IsIndexValid accepts idx; otherwise nothing happens.
            if (_available.IsIndexValid(idx))
            {
                _current.Add(_available[idx]);
            }
        }

        public virtual void Add(IList items)
        {
            if (items == null)
            {
                return;
            }

            // The typed foreach casts each entry, so an entry of another type throws
            // InvalidCastException; items are appended in list order with no duplicate check.
            foreach (ItemViewModelBase item in items)
            {
                _current.Add(item);
            }
        }

        public virtual void Remove(int idx)
        {
            if (_current.IsIndexValid(idx))
            {
                _current.RemoveAt(idx);
            }
        }

        public virtual void Remove(IList items)
        {
            if (items == null)
            {
                return;
            }

            // A copy is walked, because a list's bound selection drops each entry that leaves
            // Current.
            foreach (ItemViewModelBase item in items.Cast<ItemViewModelBase>().ToList())
            {
                // Remove uses the item's Equals: a command item removes the first entry with its
                // Id, a separator only that exact instance.
                _current.Remove(item);
            }
        }

        public virtual bool MoveUp(int idx)
        {
            // IndexOf returns -1 for an item not in Current, so -1 and below are refused.
            if (idx <= -1)
            {
                return false;
            }

            int idx2 = idx - 1;
            if (!_current.IsIndexValid(idx2))
            {
                return false;
            }

            // Move swaps the item with its upper neighbour; index 0 has none and was refused
            // above.
            _current.Move(idx, idx2);
            return true;
        }

        public virtual void MoveUp(IList items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }

            // Indices are taken before any move and sorted ascending; moving the topmost first
            // keeps the later indices correct, because each move only touches positions at or
            // above the one moved.
            var idxs = items.Cast<ItemViewModelBase>().Select(t => _current.IndexOf(t)).ToList();
            idxs.Sort();
            // The block moves only if its topmost item can: indices [2, 4] become [1, 3], while
            // [0, 3] moves nothing, so the selection keeps its spacing. An item missing from
            // Current sorts first as -1 and also stops the move.
            if (MoveUp(idxs[0]))
            {
                for (int i = 1; i < idxs.Count; i++)
                {
                    MoveUp(idxs[i]);
                }
            }
        }

        public virtual bool MoveDown(int idx)
        {
            if (idx <= -1)
            {
                return false;
            }

            int idx2 = idx + 1;
            if (!_current.IsIndexValid(idx2))
            {
                return false;
            }

            _current.Move(idx, idx2);
            return true;
        }

        public virtual void MoveDown(IList items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }

            var idxs = items.Cast<ItemViewModelBase>().Select(t => _current.IndexOf(t)).ToList();
            idxs.Sort();
            // Mirror of MoveUp: the bottom item moves first and gates the rest, e.g. with five
            // items [1, 3] become [2, 4] while [2, 4] moves nothing. A missing item (-1) sorts
            // first, so it is tried last and just returns false.
            if (MoveDown(idxs[idxs.Count - 1]))
            {
                for (int i = idxs.Count - 2; i >= 0; i--)
                {
                    MoveDown(idxs[i]);
                }
            }
        }

        #endregion
    }
}
