/*
 * Adds separator handling to the item lists: Available holds one separator entry, and each
 * separator placed in Current is a fresh SeparatorItemVM, so several can coexist and, comparing by
 * reference, be removed or moved one at a time.
 */
using System.Collections;
using System.Collections.Generic;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
    public class CustomCollectionWithSeparatorViewModel : CustomCollectionViewModel
    {
        readonly bool _sepAtTopOfList;

        public CustomCollectionWithSeparatorViewModel(IEnumerable<ItemViewModelBase> source, bool useSepAtTopOfList)
            : base(source)
        {
            _sepAtTopOfList = useSepAtTopOfList;
        }

        protected override void Init()
        {
            // IMPORTANT: call the base Init first
            base.Init();
            // base.Init clears Available, so the separator has to be added after it or it would be
            // wiped; which end gets it depends on _sepAtTopOfList as it holds when Init runs.
            if (_sepAtTopOfList)
            {
                _available.Insert(0, CreateSeparatorViewModel());
            }
            else
            {
                _available.Add(CreateSeparatorViewModel());
            }
        }

        public void Insert(int idx, IList items)
        {
            if (items == null)
            {
                return;
            }

            foreach (ItemViewModelBase item in items)
            {
                // A separator from the list is never inserted itself; a new one is made so
                // Available keeps its single instance.
                if (item is SeparatorItemVM)
                {
                    // -1 appends; any other idx must lie within 0..Current.Count or Insert throws.
                    // Incrementing keeps the items in list order, e.g. idx 2 with [A, Sep, B] puts
                    // A at 2, a new separator at 3 and B at 4.
                    if (idx == -1)
                    {
                        _current.Add(CreateSeparatorViewModel());
                    }
                    else
                    {
                        _current.Insert(idx, CreateSeparatorViewModel());
                        idx++;
                    }
                }
                else
                {
                    if (idx == -1)
                    {
                        _current.Add(item);
                    }
                    else
                    {
                        _current.Insert(idx, item);
                        idx++;
                    }
                }
            }
        }

        public SeparatorItemVM CreateSeparatorViewModel() =>  new SeparatorItemVM(SeparatorItemVM.SeparatorId);

        public bool IsSeparator(string id) => id == SeparatorItemVM.SeparatorId;
    }
}
