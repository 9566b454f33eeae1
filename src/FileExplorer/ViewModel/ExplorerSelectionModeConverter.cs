/*
 * Maps the explorer's own selection mode onto the list-control SelectionMode enum for a one-way
 * binding.
 */
using Talnonex.WPF.Converters;

namespace WPFUserControlLibrary.FileExplorer.ViewModel
{
    public class ExplorerSelectionModeConverter : SimpleOneWayValueConverter
                                                     <ExplorerSelectionMode, System.Windows.Controls.SelectionMode>
    {
        public ExplorerSelectionModeConverter() : base(false)
        {
        }

        protected override System.Windows.Controls.SelectionMode Convert(ExplorerSelectionMode value)
        {
            switch (value)
            {
                case ExplorerSelectionMode.Single:
                    return System.Windows.Controls.SelectionMode.Single;
                case ExplorerSelectionMode.Multiple:
                    return System.Windows.Controls.SelectionMode.Multiple;
                case ExplorerSelectionMode.Extended:
                    return System.Windows.Controls.SelectionMode.Extended;
                // Each named mode maps to its namesake; any other numeric value, such as an
                // integer cast to the enum, falls back to Single.
                default:
                    return System.Windows.Controls.SelectionMode.Single;
            }
        }
    }
}
