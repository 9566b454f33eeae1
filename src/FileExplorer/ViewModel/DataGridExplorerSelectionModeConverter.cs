/*
 * Maps the explorer's own selection mode onto DataGridSelectionMode for a one-way binding, so one
 * ExplorerSelectionMode setting can drive a DataGrid.
 */
using Talnonex.WPF.Converters;

namespace WPFUserControlLibrary.FileExplorer.ViewModel
{
    public class DataGridExplorerSelectionModeConverter : SimpleOneWayValueConverter
                                                            <ExplorerSelectionMode,
                                                                System.Windows.Controls.DataGridSelectionMode>
    {
        public DataGridExplorerSelectionModeConverter() : base(false)
        {
        }

        protected override System.Windows.Controls.DataGridSelectionMode Convert(ExplorerSelectionMode value)
        {
            switch (value)
            {
                case ExplorerSelectionMode.Single:
                    return System.Windows.Controls.DataGridSelectionMode.Single;
                // DataGrid offers only Single and Extended, so Multiple falls back to Extended;
                // any undefined numeric value ends in the default branch and maps to Single.
                case ExplorerSelectionMode.Multiple:
                case ExplorerSelectionMode.Extended:
                    return System.Windows.Controls.DataGridSelectionMode.Extended;
                default:
                    return System.Windows.Controls.DataGridSelectionMode.Single;
            }
        }
    }
}
