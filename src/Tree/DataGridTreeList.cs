using System;
using System.Windows;
using System.Windows.Threading;

namespace WPFUserControlLibrary.Tree
{
    /// <summary>
    /// Data grid showing the objects of an ITreeModel as rows that expand and collapse. The rows
    /// are DataGridTreeNode objects, so columns bind to Tag.Member; the first column holds a
    /// DataGridRowExpander. The model's GetChildren(null) gives the top-level objects.
    /// </summary>
    public class DataGridTreeList : System.Windows.Controls.DataGrid
    {
        private ITreeModel model;

        public DataGridTreeList()
        {
            ItemsSource = Rows;
            // Nodes insert and remove their children by row index, so the rows stay in tree order.
            CanUserSortColumns = false;
        }

        /// <summary>
        /// The rows shown, in order.
        /// </summary>
        internal ObservableCollectionAdv<DataGridTreeNode> Rows { get; } = new ObservableCollectionAdv<DataGridTreeNode>();

        /// <summary>
        /// The node to focus as soon as its row is made.
        /// </summary>
        internal DataGridTreeNode PendingFocusNode { get; set; }

        public ITreeModel Model
        {
            get => model;
            set
            {
                model = value;
                Rows.Clear();
                if (model != null)
                {
                    // The hidden root: expanding it shows the top-level rows.
                    var root = new DataGridTreeNode(this, null, null);
                    root.IsExpanded = true;
                }
            }
        }

        protected override DependencyObject GetContainerForItemOverride() => new DataGridTreeListItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is DataGridTreeListItem;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            var container = (DataGridTreeListItem)element;
            container.Node = item as DataGridTreeNode;
            base.PrepareContainerForItemOverride(element, item);

            if (container.Node != null && container.Node == PendingFocusNode)
            {
                PendingFocusNode = null;
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => container.Focus()));
            }
        }
    }
}
