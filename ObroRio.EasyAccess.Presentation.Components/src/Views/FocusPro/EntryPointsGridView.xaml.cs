/*
 * A WPF user control for the entry points grid and its media, authorized access profile and
 * allowed-key sub-grids. Layout, export and print preview work as in the other grid views. It also
 * listens on a view-model messenger for the close of the entry point reorder dialog. When that
 * dialog closes with parameters, every user sort is cleared and the grid is sorted ascending by
 * its order column, so the new order is visible. Two editor handlers push cell edits to the data
 * at once and zero a cell when a combo editor opens.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Views.FocusPro
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Grid;
    using GalaSoft.MvvmLight.Messaging;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.Components.ViewModels;

    ///--------------------------------------------------------------------------
    /// <summary>
    ///   Entry Points Grid View.<br/>
    /// </summary>
    ///--------------------------------------------------------------------------
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class EntryPointsGridView : UserControl, ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid, ICanPrintLockinplanMatrix
    {
        private const string ViewName = "EntryPoints.EntryPointsGrid";

        private const string MediaSubGridName = "EntryPoints.EntryPointsGrid.MediaSubGrid";

        private const string AuthorizedAccessProfilesGridName = "EntryPoints.EntryPointsGrid.AuthorizedAccessProfilesGrid";

        private const string MediaAllowedKeySubGridName = "EntryPoints.EntryPointsGrid.MediaAllowedKeySubGrid";

        private readonly IGridLayoutPersister layoutPersister;

        /// <summary>
        /// Carries the dialog-closed message that triggers the sort reset.
        /// </summary>
        private readonly IMessenger viewModelMessenger;

        private readonly IGridExporter gridExporter;

        private readonly IGridPrintPreview gridPrintPreview;

        private readonly IPrintLockingplanMatrix printLockingplanMatrix;

        public EntryPointsGridView(IGridLayoutPersister layoutPersister, IGridExporter gridExporter, IMessenger viewModelMessenger, IGridPrintPreview gridPrintPreview, IPrintLockingplanMatrix printLockingplanMatrix)
        {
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

            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.viewModelMessenger = viewModelMessenger;
            // This control is registered as the recipient, so ResetSorting runs for each reorder
            // dialog closed message sent through this messenger.
            this.viewModelMessenger.Register<ModalDialogClosedMessage<EntryPointReorderViewModel>>(this, this.ResetSorting);
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            this.printLockingplanMatrix = printLockingplanMatrix;
            this.LoadLayout();
        }

        /// <summary>
        /// A null message, or one without parameters, changes nothing. Example: with Name sorted
        /// descending at index 0, Name is cleared to None with index -1, and OrderColumn becomes
        /// Ascending at index 0. If OrderColumn was already sorted descending, the first branch
        /// clears it and the second sets it to ascending.
        /// </summary>
        private void ResetSorting(ModalDialogClosedMessage<EntryPointReorderViewModel> message)
        {
            if (message?.Parameters != null)
            {
                foreach (var column in this.EntryPointsGrid.Columns)
                {
                    if (column.SortOrder != DevExpress.Data.ColumnSortOrder.None)
                    {
                        column.SortOrder = DevExpress.Data.ColumnSortOrder.None;
                        // An index of -1 takes the column out of the sort sequence, so no old sort
                        // outranks the order column.
                        column.SortIndex = -1;
                    }

                    // Matches by the column's Name, so renaming the order column in XAML turns off
                    // the ascending re-sort.
                    if (column.Name == "OrderColumn")
                    {
                        column.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                        column.SortIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        ///  Saves the layout.
        /// </summary>
        public void SaveLayout()
        {
            // Four grids, each with a key that LoadLayout must mirror.
            this.layoutPersister.SaveLayout(this.EntryPointsGrid, ViewName);
            this.layoutPersister.SaveLayout(this.MediaSubGrid, MediaSubGridName);
            this.layoutPersister.SaveLayout(this.AuthorizedAccessProfilesGrid, AuthorizedAccessProfilesGridName);
            this.layoutPersister.SaveLayout(this.MediaAllowedKeySubGrid, MediaAllowedKeySubGridName);
        }

        /// <summary>
        ///  Loads the layout.
        /// </summary>
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.EntryPointsGrid, ViewName);
            this.layoutPersister.LoadLayout(this.MediaSubGrid, MediaSubGridName);
            this.layoutPersister.LoadLayout(this.AuthorizedAccessProfilesGrid, AuthorizedAccessProfilesGridName);
            this.layoutPersister.LoadLayout(this.MediaAllowedKeySubGrid, MediaAllowedKeySubGridName);
        }

        /// <summary>
        ///  Exports to xls File.
        /// </summary>
        public void ExportToXls()
        {
            this.gridExporter.ExportToXls(this.EntryPointsGrid);
        }

        public void ShowPrintPreview()
        {
            this.gridPrintPreview.ShowPrintPreview(this.EntryPointsGrid, Window.GetWindow(this.Parent));
        }

        /// <summary>
        /// Posting the editor on each change writes the value to the row right away instead of
        /// waiting for the editor to close; a sender that is not a TableView is ignored.
        /// </summary>
        private void ViewCellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            (sender as TableView)?.PostEditor();
        }

        public void PrintLockinplanMatrix()
        {
            this.printLockingplanMatrix.PrintLockinplanMatrix();
        }

        /// <summary>
        /// Only combo box editors are handled. The combo's name becomes the field name, with
        /// underscores turned into dots: a combo named A_B writes to field A.B, because XAML
        /// element names cannot hold dots.
        /// </summary>
        private void OnEditorActivated(object sender, RoutedEventArgs e)
        {
            var combo = sender as ComboBoxEdit;
            if (combo != null)
            {
                // The focused row's value for that field is set to 0 as the editor opens, before
                // the user chooses a value.
                this.EntryPointsGrid.SetCellValue(this.EditView.FocusedRowHandle, combo.Name.Replace('_', '.'), 0);
            }
        }
    }
}
