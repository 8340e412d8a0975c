// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Grid): the grid views (the bases of all views and
// TableView) with the properties and events the project's code and XAML use. Compile-only: no rendering.
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Printing;

namespace DevExpress.Xpf.Grid
{
    /// <summary>Common base of the grid views: focused row, column chooser, editor events.</summary>
    public abstract class DataViewBase : Control
    {
        public static readonly DependencyProperty FocusedRowProperty =
            DependencyProperty.Register("FocusedRow", typeof(object), typeof(DataViewBase),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty FocusedRowHandleProperty =
            DependencyProperty.Register("FocusedRowHandle", typeof(int), typeof(DataViewBase), new PropertyMetadata(int.MinValue));

        public static readonly DependencyProperty IsColumnChooserVisibleProperty =
            DependencyProperty.Register("IsColumnChooserVisible", typeof(bool), typeof(DataViewBase));

        public static readonly DependencyProperty DetailHeaderContentProperty =
            DependencyProperty.Register("DetailHeaderContent", typeof(object), typeof(DataViewBase));

        public object FocusedRow
        {
            get { return GetValue(FocusedRowProperty); }
            set { SetValue(FocusedRowProperty, value); }
        }

        /// <summary>The handle (index in the bound list) of the focused row; int.MinValue for none.</summary>
        public int FocusedRowHandle
        {
            get { return (int)GetValue(FocusedRowHandleProperty); }
            set { SetValue(FocusedRowHandleProperty, value); }
        }

        public bool IsColumnChooserVisible
        {
            get { return (bool)GetValue(IsColumnChooserVisibleProperty); }
            set { SetValue(IsColumnChooserVisibleProperty, value); }
        }

        public object DetailHeaderContent
        {
            get { return GetValue(DetailHeaderContentProperty); }
            set { SetValue(DetailHeaderContentProperty, value); }
        }

        public event ShowingEditorEventHandler ShowingEditor;

        public event EditorEventHandler HiddenEditor;

        public event FocusedColumnChangedEventHandler FocusedColumnChanged;

        /// <summary>Writes the open cell editor's value to its row; no editor is ever open here.</summary>
        public void PostEditor()
        {
        }

        public void HideColumnChooser()
        {
            IsColumnChooserVisible = false;
        }
    }

    /// <summary>Base of the views a GridControl takes: the cell value events.</summary>
    public abstract class GridViewBase : DataViewBase
    {
        public event CellValueChangedEventHandler CellValueChanging;

        public event CellValueChangedEventHandler CellValueChanged;
    }

    public class TableView : GridViewBase, IPrintableControl
    {
        public static readonly DependencyProperty PrintAutoWidthProperty =
            DependencyProperty.Register("PrintAutoWidth", typeof(bool), typeof(TableView), new PropertyMetadata(true));

        public bool PrintAutoWidth
        {
            get { return (bool)GetValue(PrintAutoWidthProperty); }
            set { SetValue(PrintAutoWidthProperty, value); }
        }
    }
}
