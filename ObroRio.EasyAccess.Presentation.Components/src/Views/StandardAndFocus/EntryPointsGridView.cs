/*
 * A user control for both the standard and focus philosophies that shows the entry points grid
 * with two media grids. It saves and loads all three layouts and sends export and print preview of
 * the entry points grid to injected services. It listens on the view model messenger for the
 * EntryPointReorderViewModel dialog closing. When that message carries parameters, it replaces
 * every column sort with a single ascending sort on OrderColumn.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Components.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.Views.StandardAndFocus
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public sealed partial class EntryPointsGridView : UserControl, ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid, ICanPrintLockinplanMatrix
    {
        private const string ViewName = "EntryPoints.EntryPointsGrid";
        private const string GrdMediaName = "EntryPoints.EntryPointsGrid.GrdMedia";
        private const string GrdMediaAllowedKeyName = "EntryPoints.EntryPointsGrid.GrdMediaAllowedKey";

        private readonly IGridLayoutPersister layoutPersister;
        private readonly GalaSoft.MvvmLight.Messaging.IMessenger viewModelMessenger;
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;
        private readonly IPrintLockingplanMatrix printLockingplanMatrix;

        
        public EntryPointsGridView(
            IGridLayoutPersister layoutPersister, 
            IGridExporter gridExporter,
            GalaSoft.MvvmLight.Messaging.IMessenger viewModelMessenger,
            IGridPrintPreview gridPrintPreview,
            IPrintLockingplanMatrix printLockingplanMatrix)
        {
            if (layoutPersister == null) throw new ArgumentNullException(nameof(layoutPersister));
            if (gridExporter == null) throw new ArgumentNullException(nameof(gridExporter));
            if (gridPrintPreview == null) throw new ArgumentNullException(nameof(gridPrintPreview));

            this.InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.viewModelMessenger = viewModelMessenger;
            // ResetSorting runs for each ModalDialogClosedMessage of the reorder view model that
            // is sent on this messenger, with the view as recipient.
            this.viewModelMessenger.Register<ModalDialogClosedMessage<EntryPointReorderViewModel>>(this, this.ResetSorting);
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            this.printLockingplanMatrix = printLockingplanMatrix;
            this.LoadLayout();            
        }

        private void ResetSorting(ModalDialogClosedMessage<EntryPointReorderViewModel> message)
        {
            // A null message, or one with null Parameters, leaves the current sorting unchanged.
            if (message?.Parameters != null)
            {
                foreach (var column in this.EntryPointsGrid.Columns)
                {
                    if (column.SortOrder != DevExpress.Data.ColumnSortOrder.None)
                    {
                        column.SortOrder = DevExpress.Data.ColumnSortOrder.None;
                        // SortIndex -1 takes the column out of the grid's sort sequence along with
                        // its order.
                        column.SortIndex = -1;
                    }

                    // Because this check follows the reset in the same pass, OrderColumn ends as
                    // the only sort. For example, with Name descending at index 0 and OrderColumn
                    // at index 1, Name is cleared and OrderColumn becomes ascending at index 0.
                    if (column.Name == "OrderColumn")
                    {
                        column.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                        column.SortIndex = 0;
                    }
                }
            }
        }

        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.EntryPointsGrid, ViewName);
            this.layoutPersister.SaveLayout(this.GrdMedia, GrdMediaName);
            this.layoutPersister.SaveLayout(this.GrdMediaAllowedKey, GrdMediaAllowedKeyName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.EntryPointsGrid, ViewName);
            this.layoutPersister.LoadLayout(this.GrdMedia, GrdMediaName);
            this.layoutPersister.LoadLayout(this.GrdMediaAllowedKey, GrdMediaAllowedKeyName);
        }

        public void ExportToXls()
        {
            this.gridExporter.ExportToXls(this.EntryPointsGrid);
        }

        public void ShowPrintPreview()
        {
            this.gridPrintPreview.ShowPrintPreview(this.EntryPointsGrid, Window.GetWindow(this.Parent));
        }

        private void ViewCellValueChanging(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // PostEditor commits the active editor's value to the grid, and it is skipped while
            // EditView is null.
            this.EditView?.PostEditor();
        }

        public void PrintLockinplanMatrix()
        {
            this.printLockingplanMatrix.PrintLockinplanMatrix();
        }

        private void OnEditorActivated(object sender, RoutedEventArgs e)
        {
            ComboBoxEdit eventEdit = sender as ComboBoxEdit;
            if (eventEdit != null)
            {
                // Element names cannot contain dots, so underscores in the combo's name stand for
                // the dots of the field path. A combo named A_B sets field A.B of the focused row
                // to 0.
                this.EntryPointsGrid.SetCellValue(
                    this.EditView.FocusedRowHandle,
                    eventEdit.Name.Replace('_', '.'),
                    0);
            }
        }
    }
}
