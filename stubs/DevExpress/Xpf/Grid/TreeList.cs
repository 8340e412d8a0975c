// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Grid): the tree-list control, its view, columns and
// nodes, as far as the project's code and XAML use them. Rows form a tree through KeyFieldName and
// ParentFieldName of the bound flat list; nothing is rendered.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Grid.TreeList;

namespace DevExpress.Xpf.Grid
{
    public class TreeListControl : DataControlBase
    {
        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(TreeListView), typeof(TreeListControl),
                new PropertyMetadata(null, OnViewChanged));

        public TreeListColumnCollection Columns { get; } = new TreeListColumnCollection();

        public TreeListView View
        {
            get { return (TreeListView)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = e.NewValue as TreeListView;
            if (view != null) view.DataControl = (TreeListControl)d;
        }
    }

    public class TreeListColumnCollection : ObservableCollection<TreeListColumn>
    {
    }

    public class TreeListColumn : ColumnBase
    {
    }

    public class TreeListView : DataViewBase
    {
        /// <summary>The handle of no row.</summary>
        public const int InvalidRowHandle = int.MinValue;

        public static readonly DependencyProperty KeyFieldNameProperty =
            DependencyProperty.Register("KeyFieldName", typeof(string), typeof(TreeListView));

        public static readonly DependencyProperty ParentFieldNameProperty =
            DependencyProperty.Register("ParentFieldName", typeof(string), typeof(TreeListView));

        public static readonly DependencyProperty AutoWidthProperty =
            DependencyProperty.Register("AutoWidth", typeof(bool), typeof(TreeListView));

        private readonly Dictionary<object, TreeListNode> nodes = new Dictionary<object, TreeListNode>();

        public string KeyFieldName
        {
            get { return (string)GetValue(KeyFieldNameProperty); }
            set { SetValue(KeyFieldNameProperty, value); }
        }

        public string ParentFieldName
        {
            get { return (string)GetValue(ParentFieldNameProperty); }
            set { SetValue(ParentFieldNameProperty, value); }
        }

        public bool AutoWidth
        {
            get { return (bool)GetValue(AutoWidthProperty); }
            set { SetValue(AutoWidthProperty, value); }
        }

        /// <summary>The control this view belongs to.</summary>
        public TreeListControl DataControl { get; internal set; }

        public event TreeListCellValueChangedEventHandler CellValueChanging;

        public event TreeListCellValueChangedEventHandler CellValueChanged;

        /// <summary>
        /// The handle (index in the bound list) of the row whose data the element, or its nearest
        /// ancestor with a data context, shows; InvalidRowHandle when it shows none.
        /// </summary>
        public int GetRowHandleByTreeElement(DependencyObject element)
        {
            var rows = Rows();
            for (var current = element; current != null; current = ParentOf(current))
            {
                var data = (current as FrameworkElement)?.DataContext ?? (current as FrameworkContentElement)?.DataContext;
                var index = data == null ? -1 : rows.IndexOf(data);
                if (index >= 0) return index;
            }
            return InvalidRowHandle;
        }

        /// <summary>The node of the row at rowHandle (one node per row), or null for an invalid handle.</summary>
        public TreeListNode GetNodeByRowHandle(int rowHandle)
        {
            var rows = Rows();
            if (rowHandle < 0 || rowHandle >= rows.Count) return null;
            var row = rows[rowHandle];
            TreeListNode node;
            if (!nodes.TryGetValue(row, out node))
            {
                node = new TreeListNode(this, row);
                nodes[row] = node;
            }
            return node;
        }

        /// <summary>Whether any row names the given row's key as its parent.</summary>
        internal bool HasChildRows(object row)
        {
            if (string.IsNullOrEmpty(KeyFieldName) || string.IsNullOrEmpty(ParentFieldName)) return false;
            var key = FieldValue(row, KeyFieldName);
            return key != null && Rows().Any(r => !ReferenceEquals(r, row) && Equals(FieldValue(r, ParentFieldName), key));
        }

        private IList<object> Rows()
        {
            return DataControl == null ? new List<object>() : DataControl.Rows();
        }

        private static object FieldValue(object row, string fieldName)
        {
            return row?.GetType().GetProperty(fieldName)?.GetValue(row);
        }

        private static DependencyObject ParentOf(DependencyObject element)
        {
            return element is Visual ? VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element)
                                     : LogicalTreeHelper.GetParent(element);
        }
    }

    /// <summary>One row of a tree list: its data object, children flag and expansion state.</summary>
    public class TreeListNode
    {
        private readonly TreeListView view;

        internal TreeListNode(TreeListView view, object content)
        {
            this.view = view;
            Content = content;
        }

        public object Content { get; private set; }

        public bool IsExpanded { get; set; }

        public bool HasChildren
        {
            get { return view.HasChildRows(Content); }
        }
    }

    /// <summary>The tree list inside the grid's extended column chooser.</summary>
    public class ExtendedColumnChooserTreeListView : TreeListView
    {
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    public delegate void TreeListCellValueChangedEventHandler(object sender, TreeListCellValueChangedEventArgs e);

    public class TreeListCellValueChangedEventArgs : CellValueChangedEventArgs
    {
        public TreeListCellValueChangedEventArgs(TreeListNode node, ColumnBase column, object value)
            : base(node?.Content, column, value)
        {
            Node = node;
        }

        public TreeListNode Node { get; private set; }
    }
}
