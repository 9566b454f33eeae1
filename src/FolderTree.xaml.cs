/*
 * A TreeView of folders that copies its selected node into FileExplorerVM.SelectedFolder each time
 * the tree selection changes.
 */
using System.Windows;
using System.Windows.Controls;
using WPFUserControlLibrary.FileExplorer.ViewModel;

namespace WPFUserControlLibrary
{
    /// <summary>
    /// Interaction logic for FolderTree.xaml
    /// </summary>
    public partial class FolderTree : TreeView
    {
        public FolderTree()
        {
            InitializeComponent();
        }

        private void FolderTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (ViewModel != null)
            {
                // Any selection that is not a FolderVM, or no selection at all, sets
                // SelectedFolder to null.
                ViewModel.SelectedFolder = FolderTreeView.SelectedItem as FolderVM;
            }
        }

        private FileExplorerVM ViewModel => DataContext as FileExplorerVM;
    }
}
