using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Talnonex.WPF.ComponentModel;

namespace WPFUserControlLibrary.Tree
{
    /// <summary>
    /// A row of the tree grid over one model object (Tag). The grid's hidden root has no Parent
    /// and level -1; its children are the top-level rows. Children are asked of the model the
    /// first time the node is expanded. Expanding inserts the visible descendants after the node's
    /// row; collapsing removes them.
    /// </summary>
    public class DataGridTreeNode : NotifyPropertyChanged
    {
        private bool isExpanded;
        private bool childrenLoaded;

        internal DataGridTreeNode(DataGridTreeList tree, DataGridTreeNode parent, object tag)
        {
            Tree = tree;
            Parent = parent;
            Tag = tag;
            IsExpandable = parent == null || tree.Model.HasChildren(tag);
        }

        public DataGridTreeList Tree { get; }

        public DataGridTreeNode Parent { get; }

        public object Tag { get; }

        public Collection<DataGridTreeNode> Children { get; } = new Collection<DataGridTreeNode>();

        public int Level => Parent == null ? -1 : Parent.Level + 1;

        public bool IsExpandable { get; }

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (value == isExpanded)
                    return;

                if (value)
                {
                    LoadChildren();
                    isExpanded = true;
                    if (IsShown)
                        Tree.Rows.InsertRange(Tree.Rows.IndexOf(this) + 1, VisibleDescendants());
                }
                else
                {
                    if (IsShown)
                        Tree.Rows.RemoveRange(Tree.Rows.IndexOf(this) + 1, VisibleDescendants().Count());
                    isExpanded = false;
                }
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The root, or a node whose ancestors are all expanded: one whose row is in the grid.
        /// </summary>
        private bool IsShown => Parent == null || (Parent.IsExpanded && Parent.IsShown);

        private IEnumerable<DataGridTreeNode> VisibleDescendants()
        {
            foreach (var child in Children)
            {
                yield return child;
                if (child.IsExpanded)
                {
                    foreach (var descendant in child.VisibleDescendants())
                        yield return descendant;
                }
            }
        }

        private void LoadChildren()
        {
            if (childrenLoaded)
                return;
            childrenLoaded = true;
            foreach (var tag in Tree.Model.GetChildren(Tag) ?? Enumerable.Empty<object>())
                Children.Add(new DataGridTreeNode(Tree, this, tag));
        }
    }
}
