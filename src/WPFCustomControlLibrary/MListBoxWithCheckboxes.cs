using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WPFCustomControlLibrary
{
    /// <summary>
    /// A list box whose items each show a check box bound to their selection.
    /// </summary>
    public class MListBoxWithCheckboxes : ListBox
    {
        static MListBoxWithCheckboxes()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MListBoxWithCheckboxes), new FrameworkPropertyMetadata(typeof(MListBoxWithCheckboxes)));
        }

        /// <summary>
        /// Selects all items, or clears the selection. selectAll null selects all unless all are
        /// already selected. With visibleOnly, only the items shown now change. Single selection
        /// mode can only be cleared.
        /// </summary>
        public void SelectDeselectAll(bool? selectAll, bool visibleOnly)
        {
            bool select = selectAll ?? SelectedItems.Count < Items.Count;
            if (select && SelectionMode == SelectionMode.Single)
                return;

            if (!visibleOnly)
            {
                if (select)
                    SelectAll();
                else
                    UnselectAll();
                return;
            }

            foreach (var container in Items.Cast<object>().Select(ItemContainerGenerator.ContainerFromItem).OfType<ListBoxItem>())
            {
                if (container.IsVisible)
                    container.IsSelected = select;
            }
        }

        /// <summary>
        /// Re-reads the IsSelected binding of each realized item, so the rows show the state of
        /// their data.
        /// </summary>
        public void InvalidateAllSelected()
        {
            foreach (var container in Items.Cast<object>().Select(ItemContainerGenerator.ContainerFromItem).OfType<ListBoxItem>())
                container.GetBindingExpression(ListBoxItem.IsSelectedProperty)?.UpdateTarget();
        }
    }
}
