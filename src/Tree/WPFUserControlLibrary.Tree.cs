/*
 * Supporting pieces for showing a tree inside a DataGrid: converters that turn an integer level
 * into a left margin and a flag into expander visibility, a templated expander control, a
 * collection that inserts or removes a range with one reset notification, and a row that handles
 * keyboard expand, collapse and navigation for its node. To move focus, a row looks up the
 * generated container for the target node and, if none exists yet, records that node on the tree
 * as pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;

namespace WPFUserControlLibrary.Tree
{

        #region converters

    #region Level to Indent converter
    internal class LevelToIndentConverter : IValueConverter
        {
            #region implementation of IValueConverter

            const double IndentSize = 19.0;

            public object Convert(object o, Type type, object parameter, CultureInfo culture)
            {
                // The value must be a boxed int, or the cast throws; level 3 gives a left margin
                // of 3 × 19 = 57.
                return new Thickness((int)o * IndentSize, 0, 0, 0);
            }

            public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }

            #endregion
        }
        #endregion

    #region CanExpand to Visibility converter
   
    internal class CanExpandConverter : IValueConverter
        {
            #region implementation of IValueConverter

            public object Convert(object o, Type type, object parameter, CultureInfo culture)
            {
                // Hidden rather than Collapsed keeps the expander's layout space, so rows without
                // an expander keep the same horizontal offset as rows that have one.
                return ((bool)o ? Visibility.Visible : Visibility.Hidden);
            }

            public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }

            #endregion
        }


    #endregion
    #endregion

    #region data grid row expander
    public class DataGridRowExpander : Control
    {
        #region constructors
        static DataGridRowExpander()
        {
            // Points the default style key at this type, so WPF looks up a theme style keyed by
            // DataGridRowExpander instead of using Control's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGridRowExpander), new FrameworkPropertyMetadata(typeof(DataGridRowExpander)));
        }

        public DataGridRowExpander()
        {
        }       


        #endregion

      
    }
    #endregion

    #region ObservableCollectionAdv
    public class ObservableCollectionAdv<T> : System.Collections.ObjectModel.ObservableCollection<T>
    {

        /// <summary>
        /// Works on the underlying list directly, so RemoveRange(2, 3) drops items 2 to 4 and
        /// raises one Reset instead of three Remove events; this depends on Items being a
        /// List&lt;T&gt;.
        /// </summary>
        public void RemoveRange(int index, int count)
        {
            CheckReentrancy();
            (this.Items as List<T>).RemoveRange(index, count);
            this.OnReset();
        }

        public void InsertRange(int index, IEnumerable<T> collection)
        {
            CheckReentrancy();
            (this.Items as List<T>).InsertRange(index, collection);
            this.OnReset();
        }

        /// <summary>
        /// Reports Count and the indexer as changed, then a Reset, so listeners reread the whole
        /// list instead of applying per-item changes.
        /// </summary>
        private void OnReset()
        {
            this.OnPropertyChanged("Count");
            this.OnPropertyChanged("Item[]");
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }

    #endregion

    #region data grid tree row item
    // A DataGridRow that knows its associated Node
    public class DataGridTreeListItem : System.Windows.Controls.DataGridRow, INotifyPropertyChanged
    {
        private DataGridTreeNode _node;
        public DataGridTreeNode Node
        {
            get { return _node; }
            internal set
            {
                _node = value;
                OnPropertyChanged("Node");
            }
        }

        public DataGridTreeListItem()
        {
        }

        /// <summary>
        /// Right expands a collapsed node and keeps focus on it, or moves to the first child of an
        /// already expanded node. Left collapses an expanded, expandable node, otherwise moves to
        /// the parent. Keypad minus and plus collapse or expand without any check.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (Node != null)
            {
                switch (e.Key)
                {
                    case Key.Right:
                        e.Handled = true;
                        if (!Node.IsExpanded)
                        {
                            Node.IsExpanded = true;
                            ChangeFocus(Node);
                        }
                        else
                        {
                            if (Node.Children.Count > 0)
                            {
                                ChangeFocus(Node.Children[0]);
                            }
                        }
                        break;
                    case Key.Left:
                        e.Handled = true;
                        if (Node.IsExpanded && Node.IsExpandable)
                        {
                            Node.IsExpanded = false;
                            ChangeFocus(Node);
                        }
                        else 
                        {
                            ChangeFocus(this.Node.Parent);
                        }
                        break;
                    case Key.Subtract:
                        e.Handled = true;
                        Node.IsExpanded = false;
                        ChangeFocus(Node);
                        break;
                    case Key.Add:
                        e.Handled = true;
                        Node.IsExpanded = true;
                        ChangeFocus(Node);
                        break;
                }
            }
            // Keys not consumed above, and every key when there is no node, go to the DataGrid
            // row's default handling.
            if (!e.Handled)
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Focuses the row container already generated for the node; when the generator has none,
        /// stores the node as PendingFocusNode on the tree instead.
        /// </summary>
        private void ChangeFocus(DataGridTreeNode node)
        {
            
            var tree = node.Tree;
            if (tree != null)
            {               
                var container = tree.ItemContainerGenerator.ContainerFromItem(node) as DataGridTreeListItem;
                if (container != null)
                {
                    container.Focus();
                }
                else
                {
                    tree.PendingFocusNode = node;
                }
            }
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this,new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
    #endregion
}
