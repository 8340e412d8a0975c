/*
 * Shows access rights as a matrix in a FastGrid, with a DevExpress grid of media down the left and
 * a grid of components across the top, and keeps the three in step. The view model's matrix model
 * is wrapped in FilterSortFastGridModel. That wrapper asks this view, as IGridFilter, to map
 * matrix rows to the left grid's visible rows and matrix columns (after an extra column 0) to the
 * top grid's visible rows, so filtering or sorting a side grid reorders the matrix. Scrolling and
 * selection are mirrored between the matrix and the side grids, and isSelecting stops the two
 * selection handlers from re-triggering each other. The view also saves and loads both side grids'
 * layouts and exports their visible columns to an Excel workbook.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using FastWpfGrid;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.AccessRights.Navigation;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Presentation.AccessRights.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Binding = System.Windows.Data.Binding;
using LocComponent = ObroRio.EasyAccess.Common.Localization.Model.Component.PropertyNames;
using LocEntryPoint = ObroRio.EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames;
using LocMedium = ObroRio.EasyAccess.Common.Localization.Model.Medium.PropertyNames;
using LocPeople = ObroRio.EasyAccess.Common.Localization.Model.People.PropertyNames;

namespace ObroRio.EasyAccess.Presentation.AccessRights.Views
{
    /// <summary>
    /// Interaction logic for AccessRightsGridView.xaml
    /// </summary>
    public sealed partial class AccessRightsGridView : ICanSaveMyLayout, ICanExportGrid, IGridFilter
    {
        /// <summary>
        /// Keys passed to the layout persister for each side grid; SaveLayout and LoadLayout must
        /// use the same key for a grid to get its layout back.
        /// </summary>
        private const string TopGridName = "AccessRights.AccessRightsGrid.Components";
        private const string LeftGridName = "AccessRights.AccessRightsGrid.Media";
        /// <summary>
        /// Export columns for the left grid, matched to LeftGrid.Columns by position in
        /// ExportToXls, so their order and count must follow the grid's columns; null text fields
        /// export as empty strings.
        /// </summary>
        private static readonly IReadOnlyList<ExportColumn<MediumItemViewModel>> LeftGridColumns
            = new[]
            {
                new ExportColumn<MediumItemViewModel>(
                    LocMedium.MediaCode,
                    m => m.MediumCode),
                new ExportColumn<MediumItemViewModel>(
                    LocMedium.DesignationCode,
                    m => m.DesignationCode ?? string.Empty),
                new ExportColumn<MediumItemViewModel>(
                    LocMedium.DesignationName,
                    m => m.DesignationName ?? string.Empty),
                new ExportColumn<MediumItemViewModel>(
                    LocMedium.PersonLastName,
                    m => m.PersonLastName ?? string.Empty),
                new ExportColumn<MediumItemViewModel>(
                    LocMedium.PersonFirstName,
                    m => m.PersonFirstName ?? string.Empty),
                new ExportColumn<MediumItemViewModel>(
                    LocPeople.PersonalId,
                    m => m.PersonPersonalId?.ToString() ?? string.Empty),
                new ExportColumn<MediumItemViewModel>(
                    LocPeople.Function,
                    m => m.PersonFunction ?? string.Empty),
                new ExportColumn<MediumItemViewModel>(
                    LocMedium.PersonGroup,
                    m => m.PersonGroup ?? string.Empty)
            };
        /// <summary>
        /// Export columns for the top grid, also matched to TopGrid.Columns by position; room name
        /// and door number are null when a component has no entry point.
        /// </summary>
        private static readonly IReadOnlyList<ExportColumn<ElectronicComponentViewModel>> TopGridColumns
            = new[]
            {
                new ExportColumn<ElectronicComponentViewModel>(
                    LocComponent.CylinderCode,
                    c => c.Component.CylinderCode),
                new ExportColumn<ElectronicComponentViewModel>(
                    LocEntryPoint.RoomName,
                    c => c.EntryPoint?.RoomName),
                new ExportColumn<ElectronicComponentViewModel>(
                    LocEntryPoint.DoorNumber,
                    c => c.EntryPoint?.DoorNumber)
            };
        private readonly IGridLayoutPersister layoutPersister;
        private readonly IUiServicesFacade uiServices;
        private readonly ILockingplanManager lockingplanManager;

        /// <summary>
        /// Scroll parts of the side grids and the FastGrid's drawing image, found in OnLoaded; they
        /// stay null until then, or if no such child is found.
        /// </summary>
        private IScrollInfo topGridScrollElement;
        private IScrollInfo leftGridScrollElement;
        private FrameworkElement fastGridImage;
        /// <summary>
        /// True while one selection handler is pushing its selection to the other grids, so the
        /// change events this causes return early instead of echoing back.
        /// </summary>
        private bool isSelecting;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessRightsGridView"/> class.
        /// </summary>
        public AccessRightsGridView(
            IGridLayoutPersister layoutPersister,
            IUiServicesFacade uiServices,
            ILockingplanManager lockingplanManager)
        {
            this.layoutPersister = layoutPersister;
            this.uiServices = uiServices;
            this.lockingplanManager = lockingplanManager;
            InitializeComponent();

            // Replaces the grid's alternating row colors with a single default Color value.
            FastGrid.AlternatingColors = new Color[1];
            this.DataContextChanged += this.OnDataContextChanged;

            // Runs after InitializeComponent because it needs TopGrid and LeftGrid to exist.
            LoadLayout();
        }

        /// <summary>
        /// The matrix is transposed against the top grid: each visible top-grid row becomes one
        /// matrix column, not counting the extra column the filter model adds.
        /// </summary>
        int IGridFilter.ColumnCount => TopGrid.VisibleRowCount;

        int IGridFilter.RowCount => LeftGrid.VisibleRowCount;

        /// <inheritdoc />
        /// <summary>
        /// Saves the layout of the grid.
        /// </summary>
        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.TopGrid, TopGridName);
            this.layoutPersister.SaveLayout(this.LeftGrid, LeftGridName);
        }

        /// <inheritdoc />
        /// <summary>
        /// Loads the layout of the grid.
        /// </summary>
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.TopGrid, TopGridName);
            this.layoutPersister.LoadLayout(this.LeftGrid, LeftGridName);
        }

        /// <inheritdoc />
        /// <summary>
        /// Exports the grid data into the Excel file.
        /// </summary>
        public void ExportToXls()
        {
            var fileService = this.uiServices.FileService;
            fileService.InitialFileName = NavigationStrings.AccessRightsListItem;
            fileService.Filter = "Excel Workbook (*.xlsx)|*.xlsx";
            var result = fileService.ShowSaveDialog();

            // Item1 is the dialog result and Item2 the chosen path; anything other than OK returns
            // without exporting.
            if (result.Item1 != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            try
            {
                // Pairs each grid column with the export column at the same index, keeps the
                // visible ones and orders them as shown on screen. A grid with more columns than
                // LeftGridColumns throws here and ends in the message box below. Example: with
                // columns 0 to 7, column 2 hidden and column 5 moved to the front, the export
                // order is 5, 0, 1, 3, 4, 6, 7.
                var mediumItemColumns = this.LeftGrid.Columns
                    .Select((column, index) => (column, export: LeftGridColumns[index]))
                    .Where(t => t.column.Visible)
                    .OrderBy(t => t.column.VisibleIndex)
                    .Select(t => t.export)
                    .ToList();
                var componentColumns = this.TopGrid.Columns
                    .Select((column, index) => (column, export: TopGridColumns[index]))
                    .Where(t => t.column.Visible)
                    .OrderBy(t => t.column.VisibleIndex)
                    .Select(t => t.export)
                    .ToList();

                // The cast throws if the DataContext is another type, which the catch below
                // reports.
                var exporter = new AccessGridExporter(
                    (AccessRightsGridViewModel)this.DataContext,
                    this,
                    mediumItemColumns,
                    componentColumns,
                    this.lockingplanManager.GetCurrentLockingplanDetails().LockingplanNumber);

                exporter.ExportTo(result.Item2);
            }
            catch (Exception exception)
            {
                // Any failure in building columns, reading the locking plan or writing the file is
                // shown with the full exception text, titled with the exception's type name.
                this.uiServices.MessageBoxService.ShowMessage(
                    exception.ToString(),
                    exception.GetType().Name,
                    MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Treats a matrix row index as a LeftGrid row handle and returns its index in the
        /// underlying list, which is how the matrix follows the left grid's filter and sort.
        /// </summary>
        int IGridFilter.GetSourceRow(int row) => this.LeftGrid.GetListIndexByRowHandle(row);

        /// <summary>
        /// Same mapping for matrix columns against TopGrid rows; FilterSortFastGridModel passes the
        /// column after removing the extra column 0.
        /// </summary>
        int IGridFilter.GetSourceColumn(int column) => this.TopGrid.GetListIndexByRowHandle(column);

        private void ApplyFastGridFilter()
        {
            var af = (this.DataContext as AccessRightsGridViewModel)?.AccessRights;

            // A new wrapper is built on each call around the current AccessRights model; with no
            // matching view model or no AccessRights the grid gets no model.
            this.FastGrid.Model = af != null
                ? new FilterSortFastGridModel(af, this, this.TopGrid, this.LeftGrid) : null;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldVM = e.OldValue as AccessRightsGridViewModel;
            var newVM = e.NewValue as AccessRightsGridViewModel;

            // Unsubscribing keeps a replaced view model from rebuilding this grid's model later.
            if (oldVM != null)
            {
                oldVM.PropertyChanged -= this.OnViewModelPropertyChanged;
            }

            if (newVM != null)
            {
                newVM.PropertyChanged += this.OnViewModelPropertyChanged;
                // Builds the model at once, since the property-changed handler only reacts to
                // later AccessRights changes.
                this.ApplyFastGridFilter();
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a replaced AccessRights model needs a new wrapper; other property changes are
            // ignored.
            if (e.PropertyName == nameof(AccessRightsGridViewModel.AccessRights))
            {
                this.ApplyFastGridFilter();
            }
        }

        /// <summary>
        /// Once the grids have their visual trees, takes the scrolling parts of the two side grids
        /// and the image the matrix draws on.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Takes the first descendant that implements IScrollInfo; the scroll handlers below
            // set offsets on it.
            this.topGridScrollElement = this.TopGrid.FindVisualChildren<FrameworkElement>().OfType<IScrollInfo>().FirstOrDefault();
            this.leftGridScrollElement = this.LeftGrid.FindVisualChildren<FrameworkElement>().OfType<IScrollInfo>().FirstOrDefault();
            this.fastGridImage = this.FastGrid.FindVisualChildren<Image>().FirstOrDefault();
        }

        private void FastGridControlOnScrolledModelRows(object sender, EventArgs e)
        {
            // Keeps the media list scrolled in step with the matrix rows. The field is set once
            // the view is loaded.
            this.leftGridScrollElement.SetVerticalOffset(this.FastGrid.FirstVisibleRowScrollIndex);
        }

        private void FastGridControlOnScrolledModelColumns(object sender, EventArgs e)
        {
            // The top grid's rows form the matrix columns, so horizontal scrolling in the matrix
            // sets the top grid's vertical offset.
            this.topGridScrollElement.SetVerticalOffset(this.FastGrid.FirstVisibleColumnScrollIndex);
        }

        private void LeftGridOnEndSorting(object sender, RoutedEventArgs e)
        {
            // Queued at Input priority instead of run now, so the offset is reapplied after the
            // sort has finished rearranging the grid; the original sender and args are passed on.
            // The filter model separately reorders the matrix rows on the same sort.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new EventHandler(this.FastGridControlOnScrolledModelRows), sender, new[] { e });
        }

        private void TopGridOnEndSorting(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new EventHandler(this.FastGridControlOnScrolledModelColumns), sender, new[] { e });
        }

        private void TableViewOnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Swallows wheel scrolling on the side grids, whose offsets are driven only by the
            // matrix scroll handlers.
            e.Handled = true;
        }

        private void FastGridOnSelectedCellsChanged(object sender, EventArgs e)
        {
            // There is nothing to map with no rows or with only the extra column 0, and re-entry
            // from GridOnSelectedItemChanged is ignored.
            if (this.FastGrid.VisibleRowCount == 0 || this.FastGrid.VisibleColumnCount <= 1 || this.isSelecting)
            {
                return;
            }

            this.isSelecting = true;

            try
            {
                // Uses the first selected data cell; when there is none, the default address has a
                // null row and column.
                var newCell = this.FastGrid.GetSelectedModelCells().FirstOrDefault(c => c.IsCell);

                // Column 0 is the extra column with no top-grid row, so the current cell moves to
                // the first row and the first real column instead.
                if (newCell.Column == null || newCell.Row == null || newCell.Column == 0)
                {
                    this.FastGrid.CurrentCell = new FastGridCellAddress(0, 1);
                    return;
                }

                // Matrix column c maps to top-grid row handle c - 1 and matrix row r to left-grid
                // row handle r; the cell at row 3, column 5 selects top-grid handle 4 and
                // left-grid handle 3.
                this.TopGrid.SelectedItem = this.TopGrid.GetRow(newCell.Column.Value - 1);
                this.LeftGrid.SelectedItem = this.LeftGrid.GetRow(newCell.Row.Value);
            }
            finally
            {
                // Cleared in finally so an exception from the grids cannot leave both selection
                // handlers blocked.
                this.isSelecting = false;
            }
        }

        private void GridOnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // Skips changes caused by FastGridOnSelectedCellsChanged selecting side-grid rows.
            if (this.isSelecting)
            {
                return;
            }

            // Only the first selected row of each side grid counts, converted to its visible
            // position to match matrix indices.
            var topRowHandles = this.TopGrid.GetSelectedRowHandles();
            int? topRow = null;

            if (topRowHandles.Length > 0)
            {
                topRow = this.TopGrid.GetRowVisibleIndexByHandle(topRowHandles[0]);
            }

            var leftRowHandles = this.LeftGrid.GetSelectedRowHandles();
            int? leftRow = null;

            if (leftRowHandles.Length > 0)
            {
                leftRow = this.LeftGrid.GetRowVisibleIndexByHandle(leftRowHandles[0]);
            }

            this.isSelecting = true;
            // Lifted arithmetic keeps a missing top selection as a null column and otherwise
            // shifts past the extra column, so top visible index 2 and left visible index 7 give
            // row 7, column 3. The flag stops the resulting selection change from selecting
            // side-grid rows again.
            this.FastGrid.CurrentCell = new FastGridCellAddress(
                leftRow,
                topRow + 1);
            this.isSelecting = false;
        }

        private void FastGridOnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            // The position is measured against the grid's drawing image found in OnLoaded.
            var fastGridPos = e.GetPosition(this.fastGridImage);
            var cell = this.FastGrid.GetCellAddress(fastGridPos);

            if (cell.IsCell)
            {
                // Marking the preview handled keeps left-button drags over data cells from the
                // grid's own mouse-move handling, while drags over headers still reach it.
                e.Handled = true;
            }
        }

        /// <summary>
        /// A delegating FastGrid model to filter and sort grid columns and rows
        /// </summary>
        private class FilterSortFastGridModel : IFastGridModel
        {
            /// <summary>
            /// Inner matrix model, indexed by the side grids' underlying list positions rather than
            /// their visible order.
            /// </summary>
            private readonly IFastGridModel model;
            private readonly IGridFilter filter;
            private readonly GridControl topGrid;
            private readonly GridControl leftGrid;
            /// <summary>
            /// Set in AttachView; the refresh and sort handlers that use it are subscribed only
            /// between AttachView and DetachView.
            /// </summary>
            private FastGridControl fastGrid;

            public FilterSortFastGridModel(IFastGridModel model, IGridFilter filter, GridControl topGrid, GridControl leftGrid)
            {
                this.model = model;
                this.filter = filter;
                this.topGrid = topGrid;
                this.leftGrid = leftGrid;
            }

            /// <inheritdoc />
            public int ColumnCount => this.filter.ColumnCount + 1;

            /// <inheritdoc />
            public int RowCount => this.filter.RowCount;

            /// <inheritdoc />
            public IFastGridCell GetCell(IFastGridView grid, int row, int column)
            {
                // Translates the visible cell address into the inner model's indices before asking
                // it for the cell.
                var sourceRow = this.filter.GetSourceRow(row);
                var sourceColumn = this.GetSourceColumn(column);

                return this.model.GetCell(grid, sourceRow, sourceColumn);
            }

            /// <inheritdoc />
            public IFastGridCell GetRowHeader(IFastGridView view, int row)
            {
                var sourceRow = this.filter.GetSourceRow(row);

                return this.model.GetRowHeader(view, sourceRow);
            }

            /// <inheritdoc />
            public IFastGridCell GetColumnHeader(IFastGridView view, int column)
            {
                var sourceColumn = this.GetSourceColumn(column);

                return this.model.GetColumnHeader(view, sourceColumn);
            }

            /// <inheritdoc />
            public IFastGridCell GetGridHeader(IFastGridView view)
            {
                return this.model.GetGridHeader(view);
            }

            /// <inheritdoc />
            public void AttachView(IFastGridView view)
            {
                // The cast requires the view to be a FastGridControl. Filtering either side grid,
                // or scrolling the matrix rows, triggers a full refresh, while sorting triggers a
                // row or column rearrange.
                this.fastGrid = (FastGridControl)view;
                this.topGrid.FilterChanged += this.DoNotifyRefresh;
                this.topGrid.EndSorting += this.TopGridOnEndSorting;
                this.leftGrid.FilterChanged += this.DoNotifyRefresh;
                this.leftGrid.EndSorting += this.LeftGridOnEndSorting;
                this.fastGrid.ScrolledModelRows += this.DoNotifyRefresh;
                this.model.AttachView(view);
            }

            private void LeftGridOnEndSorting(object s, RoutedEventArgs e)
            {
                this.fastGrid.NotifyRowArrangeChanged();
            }

            private void TopGridOnEndSorting(object s, RoutedEventArgs e)
            {
                this.fastGrid.NotifyColumnArrangeChanged();
            }

            /// <inheritdoc />
            public void DetachView(IFastGridView view)
            {
                // Removes every handler AttachView added, so the side grids stop driving a grid
                // that no longer uses this model.
                this.model.DetachView(view);
                this.topGrid.FilterChanged -= this.DoNotifyRefresh;
                this.topGrid.EndSorting -= this.TopGridOnEndSorting;
                this.leftGrid.FilterChanged -= this.DoNotifyRefresh;
                this.leftGrid.EndSorting -= this.LeftGridOnEndSorting;
                this.fastGrid.ScrolledModelRows -= this.DoNotifyRefresh;
            }

            /// <inheritdoc />
            public void HandleCommand(IFastGridView view, FastGridCellAddress address, object commandParameter)
            {
                // Null row or column parts, such as in header addresses, pass through unmapped,
                // and the grid-header flag is kept.
                var sourceRow = address.Row == null ? null : (int?)this.filter.GetSourceRow(address.Row.Value);
                var sourceColumn = address.Column == null ? null : (int?)this.GetSourceColumn(address.Column.Value);

                var sourceAddress = new FastGridCellAddress(sourceRow, sourceColumn, address.IsGridHeader);
                this.model.HandleCommand(view, sourceAddress, commandParameter);
            }

            /// <inheritdoc />
            public HashSet<int> GetHiddenColumns(IFastGridView view)
            {
                // Returned exactly as the inner model reports them, without index mapping.
                return this.model.GetHiddenColumns(view);
            }

            /// <inheritdoc />
            public HashSet<int> GetFrozenColumns(IFastGridView view)
            {
                return this.model.GetFrozenColumns(view);
            }

            /// <inheritdoc />
            public HashSet<int> GetHiddenRows(IFastGridView view)
            {
                return this.model.GetHiddenRows(view);
            }

            /// <inheritdoc />
            public HashSet<int> GetFrozenRows(IFastGridView view)
            {
                return this.model.GetFrozenRows(view);
            }

            private void DoNotifyRefresh(object s, EventArgs e)
            {
                this.fastGrid.NotifyRefresh();
            }

            private int GetSourceColumn(int column)
            {
                // Column 0 is the extra column added by ColumnCount and maps to inner column 0;
                // other columns are shifted down, mapped through TopGrid and shifted back up.
                // Example: column 3 looks up top-grid row handle 2, and if that is list index 6
                // the inner column is 7.
                if (column == 0)
                {
                    return 0;
                }
                else
                {
                    return this.filter.GetSourceColumn(column - 1) + 1;
                }
            }
        }
    }
}
