namespace ObroRio.EasyAccess.Presentation.Components.Views.Foreign
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    using DevExpress.Data;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Grid;

    using GalaSoft.MvvmLight.Messaging;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Export;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.Components.ViewModels;

    /// <summary>
    /// Interaction logic for EntryPointsGridView.
    /// </summary>
    [PhilosophySpecific(Philosophy.Foreign)]
    public sealed partial class EntryPointsGridView : ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid
    {
        /// <summary>
        /// Key under which this grid's layout is saved and loaded; changing it orphans layouts
        /// users already saved.
        /// </summary>
        private const string ViewName = "EntryPoints.EntryPointsGrid.Foreign";

        private readonly IGridLayoutPersister layoutPersister;
        private readonly IMessenger viewModelMessenger;
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryPointsGridView" /> class.
        /// </summary>
        /// <param name="layoutPersister">The layout persister.</param>
        /// <param name="gridExporter">The grid exporter.</param>
        /// <param name="viewModelMessenger">The <see cref="IMessenger" /> from viewmodel.</param>
        /// <param name="gridPrintPreview">The grid print preview</param>
        public EntryPointsGridView(
            IGridLayoutPersister layoutPersister,
            IGridExporter gridExporter,
            IMessenger viewModelMessenger,
            IGridPrintPreview gridPrintPreview)
        {
            // All four dependencies are checked before InitializeComponent, so a missing one fails
            // before any XAML is built.
            if (layoutPersister == null)
            {
                throw new ArgumentNullException("layoutPersister");
            }

            if (gridExporter == null)
            {
                throw new ArgumentNullException("gridExporter");
            }

            if (viewModelMessenger == null)
            {
                throw new ArgumentNullException("viewModelMessenger");
            }

            if (gridPrintPreview == null)
            {
                throw new ArgumentNullException("gridPrintPreview");
            }

            // InitializeComponent must run before LoadLayout below, which reads the
            // EntryPointsGrid field it creates.
            this.InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.viewModelMessenger = viewModelMessenger;
            // The handler runs each time the entry point reorder dialog closes; messages without
            // parameters are ignored inside it.
            this.viewModelMessenger.Register<ModalDialogClosedMessage<EntryPointReorderViewModel>>(this, this.ResetSorting);
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;

            // Restores the saved layout at construction, so the grid opens with the user's columns
            // and sorting.
            this.LoadLayout();
        }

        /// <summary>
        /// Reset all the sortOrder and sortIndex of The EntryPointsGridView to default value ...
        ///  except the Order (reset).
        /// OrderDisplayControlPoints ... had to be done after layout has been saved and reapplied
        /// because the layout changes were overwritten by existing layout settings:
        /// CanRemoveColumnFromSort="False" ShowInColumnChooser="False"
        /// </summary>
        /// <param name="message">The message.</param>
        private void ResetSorting(ModalDialogClosedMessage<EntryPointReorderViewModel> message)
        {
            // A closed dialog without parameters leaves the current sorting untouched.
            if (message?.Parameters == null)
            {
                return;
            }

            // Every sorted column is cleared first, then OrderColumn is made the only sort,
            // ascending at index 0. Clearing first keeps a user sort from ranking above the order
            // column.
            foreach (GridColumn c in this.EntryPointsGrid.Columns)
            {
                if (c.SortOrder != ColumnSortOrder.None)
                {
                    c.SortOrder = ColumnSortOrder.None;
                    c.SortIndex = -1;
                }

                // Matched by the column's x:Name in XAML; renaming the column there silently stops
                // the reset.
                if (c.Name == "OrderColumn")
                {
                    c.SortOrder = ColumnSortOrder.Ascending;
                    c.SortIndex = 0;
                }
            }
        }

        /// <summary>
        /// Saves the user layout.
        /// </summary>
        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.EntryPointsGrid, ViewName);
        }

        /// <summary>
        /// Loads an user layout on demand.
        /// </summary>
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.EntryPointsGrid, ViewName);
        }

        /// <summary>
        /// Exports the entry points to XLS.
        /// </summary>
        public void ExportToXls()
        {
            this.gridExporter.ExportGeneric(this.EntryPointsGrid, ExportStrings.EntryPointExportFileName);
        }

        /// <summary>
        /// Shows the print preview.
        /// </summary>
        public void ShowPrintPreview()
        {
            this.gridPrintPreview.ShowPrintPreview(this.EntryPointsGrid, Window.GetWindow(this.Parent));
        }

        /// <summary>
        /// Posting the editor on each change commits the value to the row at once instead of when
        /// the cell loses focus.
        /// </summary>
        private void ViewCellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            (sender as TableView)?.PostEditor();
        }

        private void OnEditorActivated(object sender, RoutedEventArgs e)
        {
            var comboBoxEdit = sender as ComboBoxEdit;
            if (comboBoxEdit != null)
            {
                // The combo box name encodes a field path with underscores in place of dots, so
                // "A_B" becomes the field "A.B". Activating the editor sets that field to 0 on the
                // focused row.
                this.EntryPointsGrid.SetCellValue(this.EditView.FocusedRowHandle, comboBoxEdit.Name.Replace('_', '.'), 0);
            }
        }
    }
}
