/*
 * Code-behind for a file list that can be shown as a ListView or as a DataGrid and reads a
 * FileExplorerVM from its DataContext. Double-clicking a folder entry opens it as the new current
 * folder in the view model. Double-clicking any other entry asks the view model to raise its
 * double-click action. Selection changes from either kind of view are copied into the view model's
 * SelectedFiles.
 */
using Talnonex.WPF.Helpers;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WPFUserControlLibrary.FileExplorer.ViewModel;

namespace WPFUserControlLibrary
{
    /// <summary>
    /// Interaction logic for FileList.xaml
    /// </summary>
    public partial class FileList : UserControl
    {
        /// <summary>
        /// Null whenever the DataContext is not a FileExplorerVM, which the selection handler
        /// checks before using it.
        /// </summary>
        private FileExplorerVM ViewModel => DataContext as FileExplorerVM;

        public FileList()
        {
            InitializeComponent();
        }

        private void DataGridRow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is DataGridRow row && row.DataContext is FileVM)
            {
                var datagrid = VisualTreeHelperEx.FindParent<DataGrid>(row, null);
            }
        }

        private void OnItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FileVM file = null;
            if (sender is ListViewItem itm)
                file = itm.DataContext as FileVM;
            else if (sender is DataGridRow row)
                file = row.DataContext as FileVM;
            // Tests the Directory flag in the attribute bit mask, so a folder is still recognised
            // when other flags are also set, for example Directory together with Hidden.
            if (file != null && (file.FileSystemInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
            {
                ViewModel.SelectedFolder.IsExpanded = true;
                // The entry is looked up by full path among the children of the current folder,
                // after that folder has been expanded.
                var selectedFolder = ViewModel.SelectedFolder.Children.FirstOrDefault(folder => folder.FileSystemInfo.FullName == file.FileSystemInfo.FullName);
                selectedFolder.IsExpanded = true;
                // Setting SelectedFolder makes the double-clicked folder the view model's current
                // folder.
                ViewModel.SelectedFolder = selectedFolder;
            }
            else
            {
                ViewModel.RaiseDoubleClickAction();
            }
        }

        private void FileList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                // OfType is deferred, so SelectedFiles re-reads the control's SelectedItems each
                // time it is enumerated.
                if (sender is DataGrid grid)
                    ViewModel.SelectedFiles = grid.SelectedItems.OfType<FileVM>();
                else if (sender is ListView lv)
                    ViewModel.SelectedFiles = lv.SelectedItems.OfType<FileVM>();
            }
        }
    }
}
