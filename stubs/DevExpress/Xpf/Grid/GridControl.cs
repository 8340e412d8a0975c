// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Grid): the grid control (and the base it shares with
// the tree list), its columns and detail descriptors, as far as the project's code and XAML use them.
// Compile-only: it stores values and raises events but renders nothing.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Data;

namespace DevExpress.Xpf.Grid
{
    /// <summary>Common base of GridControl and TreeListControl: the bound items and the filter.</summary>
    public abstract class DataControlBase : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(DataControlBase));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(DataControlBase),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public static readonly DependencyProperty FilterStringProperty =
            DependencyProperty.Register("FilterString", typeof(string), typeof(DataControlBase),
                new PropertyMetadata(string.Empty, OnFilterStringChanged));

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public string FilterString
        {
            get { return (string)GetValue(FilterStringProperty); }
            set { SetValue(FilterStringProperty, value); }
        }

        public event SelectedItemChangedEventHandler SelectedItemChanged;

        public event RoutedEventHandler FilterChanged;

        public event RoutedEventHandler EndSorting;

        /// <summary>Number of rows the grid shows: all of the bound list (no filtering here).</summary>
        public int VisibleRowCount
        {
            get { return Rows().Count; }
        }

        /// <summary>The bound items in their order.</summary>
        internal IList<object> Rows()
        {
            var items = ItemsSource as IEnumerable;
            return items == null ? new List<object>() : items.Cast<object>().ToList();
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DataControlBase)d;
            control.SelectedItemChanged?.Invoke(control, new SelectedItemChangedEventArgs(e.OldValue, e.NewValue));
        }

        private static void OnFilterStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DataControlBase)d;
            control.FilterChanged?.Invoke(control, new RoutedEventArgs());
        }
    }

    public class GridControl : DataControlBase
    {
        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(GridViewBase), typeof(GridControl));

        public static readonly DependencyProperty DetailDescriptorProperty =
            DependencyProperty.Register("DetailDescriptor", typeof(DetailDescriptorBase), typeof(GridControl));

        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        public GridViewBase View
        {
            get { return (GridViewBase)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        public DetailDescriptorBase DetailDescriptor
        {
            get { return (DetailDescriptorBase)GetValue(DetailDescriptorProperty); }
            set { SetValue(DetailDescriptorProperty, value); }
        }

        // Rows are neither sorted nor filtered here, so a row handle, its visible index and its list
        // index are the same: the position in the bound list.

        /// <summary>The data object of the row, or null for an invalid handle.</summary>
        public object GetRow(int rowHandle)
        {
            var list = Rows();
            return rowHandle >= 0 && rowHandle < list.Count ? list[rowHandle] : null;
        }

        public int GetListIndexByRowHandle(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < Rows().Count ? rowHandle : -1;
        }

        public int GetRowVisibleIndexByHandle(int rowHandle)
        {
            return GetListIndexByRowHandle(rowHandle);
        }

        /// <summary>The handles of the selected rows: the selected item's, if it is in the list.</summary>
        public int[] GetSelectedRowHandles()
        {
            var index = SelectedItem == null ? -1 : Rows().IndexOf(SelectedItem);
            return index < 0 ? new int[0] : new[] { index };
        }

        /// <summary>
        /// Writes the value into the property FieldName of the row at rowHandle (the index in the bound
        /// list), as the grid's editor would.
        /// </summary>
        public void SetCellValue(int rowHandle, string fieldName, object value)
        {
            var row = GetRow(rowHandle);
            var property = row?.GetType().GetProperty(fieldName);
            property?.SetValue(row, value);
        }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
    }

    /// <summary>A column: the field it shows and its layout (visibility, order, sorting, grouping, width).</summary>
    public abstract class ColumnBase : FrameworkContentElement
    {
        public static readonly DependencyProperty FieldNameProperty =
            DependencyProperty.Register("FieldName", typeof(string), typeof(ColumnBase));

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(ColumnBase));

        public static readonly DependencyProperty CellTemplateProperty =
            DependencyProperty.Register("CellTemplate", typeof(DataTemplate), typeof(ColumnBase));

        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool), typeof(ColumnBase), new PropertyMetadata(true));

        public static readonly DependencyProperty VisibleIndexProperty =
            DependencyProperty.Register("VisibleIndex", typeof(int), typeof(ColumnBase), new PropertyMetadata(-1));

        public static readonly DependencyProperty SortOrderProperty =
            DependencyProperty.Register("SortOrder", typeof(ColumnSortOrder), typeof(ColumnBase),
                new PropertyMetadata(ColumnSortOrder.None));

        public static readonly DependencyProperty SortIndexProperty =
            DependencyProperty.Register("SortIndex", typeof(int), typeof(ColumnBase), new PropertyMetadata(-1));

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double), typeof(ColumnBase), new PropertyMetadata(double.NaN));

        public string FieldName
        {
            get { return (string)GetValue(FieldNameProperty); }
            set { SetValue(FieldNameProperty, value); }
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public DataTemplate CellTemplate
        {
            get { return (DataTemplate)GetValue(CellTemplateProperty); }
            set { SetValue(CellTemplateProperty, value); }
        }

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        public int VisibleIndex
        {
            get { return (int)GetValue(VisibleIndexProperty); }
            set { SetValue(VisibleIndexProperty, value); }
        }

        public ColumnSortOrder SortOrder
        {
            get { return (ColumnSortOrder)GetValue(SortOrderProperty); }
            set { SetValue(SortOrderProperty, value); }
        }

        public int SortIndex
        {
            get { return (int)GetValue(SortIndexProperty); }
            set { SetValue(SortIndexProperty, value); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        /// <summary>The width as laid out; nothing is laid out here, so it is the set width (0 when unset).</summary>
        public double ActualWidth
        {
            get { return double.IsNaN(Width) ? 0 : Width; }
        }
    }

    public class GridColumn : ColumnBase
    {
        public static readonly DependencyProperty GroupIndexProperty =
            DependencyProperty.Register("GroupIndex", typeof(int), typeof(GridColumn), new PropertyMetadata(-1));

        public int GroupIndex
        {
            get { return (int)GetValue(GroupIndexProperty); }
            set { SetValue(GroupIndexProperty, value); }
        }
    }

    /// <summary>Detail (master-detail) descriptors that a GridControl.DetailDescriptor holds.</summary>
    public abstract class DetailDescriptorBase : FrameworkContentElement
    {
    }

    /// <summary>A detail grid shown under a master row; the XAML puts the detail GridControl inside.</summary>
    [ContentProperty("DataControl")]
    public class DataControlDetailDescriptor : DetailDescriptorBase
    {
        public static readonly DependencyProperty HeaderContentProperty =
            DependencyProperty.Register("HeaderContent", typeof(object), typeof(DataControlDetailDescriptor));

        public DataControlBase DataControl { get; set; }

        public object HeaderContent
        {
            get { return GetValue(HeaderContentProperty); }
            set { SetValue(HeaderContentProperty, value); }
        }
    }

    /// <summary>Several detail descriptors shown as tabs.</summary>
    [ContentProperty("DetailDescriptors")]
    public class TabViewDetailDescriptor : DetailDescriptorBase
    {
        public ObservableCollection<DetailDescriptorBase> DetailDescriptors { get; } = new ObservableCollection<DetailDescriptorBase>();
    }

    /// <summary>The element that hosts one detail descriptor inside a detail tab.</summary>
    public class DetailDescriptorContainer : ContentControl
    {
    }

    /// <summary>The tab control of a TabViewDetailDescriptor.</summary>
    public class DetailTabControl : Core.DXTabControl
    {
    }
}
