/*
 * A concrete item-selection window built on the virtualized base class. It serves as its own
 * DataContext, so the XAML binds directly to Label, BtnSelect_Label and
 * AdditionalFieldsAreVisible. It also supplies its PART_ListBox as the list box that the base
 * classes drive. The converter turns ItemsSelectionMode into the WPF SelectionMode used by list
 * controls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using WPFCustomControlLibrary;
using WPFUserControlLibrary.Properties;

namespace WPFUserControlLibrary
{
    /// <summary>
    /// Interaction logic for ItemsSelectionWnd.xaml
    /// </summary>
    public partial class ItemsSelectionWnd : VirtualizedItemsSelectionWndBase
    {
        private string label;

        public ItemsSelectionWnd(IEnumerable<object> items, ItemsSelectionMode selectionMode = ItemsSelectionMode.Multiple, IEnumerable<object> preselectedItems = null,
            IEnumerable<object> mandatoryItems = null, Func<object, string> funcItemToStringConverter = null, bool additionalFieldsAreVisible = false): base(items, selectionMode, preselectedItems, mandatoryItems, funcItemToStringConverter)
        {
            InitializeComponent();
            // Makes bindings in the window's XAML resolve against the window's own properties.
            DataContext = this;
            // This property has no setter and raises no change notification, so the value passed
            // to the constructor stays fixed for the window's lifetime.
            AdditionalFieldsAreVisible = additionalFieldsAreVisible;
        }

        /// <summary>
        /// The base classes use this list box for select-all and deselect-all, and for refreshing
        /// selection state.
        /// </summary>
        protected override MListBoxWithCheckboxes ExtendedListBox => PART_ListBox;

        public string Label
        {
            get => label;
            set
            {
                // Raises PropertyChanged only when the text actually changes.
                if (value != label)
                {
                    label = value;
                    OnPropertyChanged(nameof(Label));
                }
            }
        }

        /// <summary>
        /// The select button's caption defaults to the OK resource string until a caller replaces
        /// it.
        /// </summary>
        private string btnSelect_Label = Properties.Resources.OK;
        public string BtnSelect_Label
        {
            get => btnSelect_Label;
            set
            {
                if (value != btnSelect_Label)
                {
                    btnSelect_Label = value;
                    OnPropertyChanged(nameof(BtnSelect_Label));
                }
            }
        }

        public bool AdditionalFieldsAreVisible { get; }
    }

    public class ItemsSelectionModeConverter: Talnonex.WPF.Converters.SimpleOneWayValueConverter<ItemsSelectionMode, SelectionMode>
    {
        public ItemsSelectionModeConverter() : base(false)
        {
        }

        /// <summary>
        /// Any enum value not matched below falls back to SelectionMode.Single.
        /// </summary>
        protected override SelectionMode Convert(ItemsSelectionMode value) => value switch 
        { 
            ItemsSelectionMode.Single => SelectionMode.Single, 
            ItemsSelectionMode.Multiple => SelectionMode.Multiple, 
            ItemsSelectionMode.Extended => SelectionMode.Extended,
            _=> SelectionMode.Single
        };
    }
}
