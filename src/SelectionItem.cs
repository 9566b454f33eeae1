using System;
using Talnonex.WPF.ComponentModel;

namespace WPFUserControlLibrary
{
    /// <summary>
    /// What a SelectionItem calls on the dialog that holds it.
    /// </summary>
    public interface IItemsSelector
    {
        Func<object, string> FuncItemToStringConverter { get; }

        void OnIsSelectedChanged(SelectionItem item);
    }

    /// <summary>
    /// An item of the selection dialog. A mandatory item stays selected. ToString is the text the
    /// list shows: the owner's converter applied to Data, or Data's own text.
    /// </summary>
    public class SelectionItem : NotifyPropertyChanged
    {
        private readonly IItemsSelector owner;
        private bool isSelected;
        private bool isVisible;

        /// <summary>
        /// The owner is not called from here: it is still building its items.
        /// </summary>
        public SelectionItem(object data, bool isSelected, bool isMandatory, bool isVisible, IItemsSelector owner)
        {
            Data = data;
            IsMandatory = isMandatory;
            this.isSelected = isSelected || isMandatory;
            this.isVisible = isVisible;
            this.owner = owner;
        }

        public object Data { get; }

        public bool IsMandatory { get; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (SetField(ref isSelected, value || IsMandatory))
                    owner.OnIsSelectedChanged(this);
            }
        }

        public bool IsVisible
        {
            get => isVisible;
            set => SetField(ref isVisible, value);
        }

        public override string ToString() => owner.FuncItemToStringConverter?.Invoke(Data) ?? Data?.ToString();
    }
}
