/*
 * A WPF user control that shows the door groups grid with a components sub-grid, and hands saving,
 * exporting and printing to injected services. The constructor rejects null for the layout, export
 * and print-preview services, then builds the XAML. It stores the services and restores the saved
 * column layouts of both grids, each under its own key. SaveLayout and LoadLayout must use the
 * same key for each grid. Export and print preview act on the main grid only, and matrix printing
 * is passed straight to its service.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Views.FocusPro
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;

    ///--------------------------------------------------------------------------
    /// <summary>
    ///   Door Group Grid View.
    ///  </summary>
    ///--------------------------------------------------------------------------
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class DoorGroupsGridView : UserControl, ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid, ICanPrintLockinplanMatrix
    {
        /// <summary>
        /// Storage key for the main grid's layout; renaming it leaves previously saved layouts
        /// unreachable.
        /// </summary>
        private const string ViewName = "DoorGroups.DoorGroupsGrid";

        /// <summary>
        /// Separate key so the sub-grid's layout is stored apart from the main grid's.
        /// </summary>
        private const string GrdComponentsName = "DoorGroups.DoorGroupsGrid.GrdComponents";

        private readonly IGridLayoutPersister layoutPersister;

        private readonly IGridExporter gridExporter;

        private readonly IGridPrintPreview gridPrintPreview;

        private readonly IPrintLockingplanMatrix printLockingplanMatrix;

        /// <summary>
        ///  Saves the layout.
        /// </summary>
        public void SaveLayout()
        {
            // Each grid is saved under the key LoadLayout reads it back from.
            this.layoutPersister.SaveLayout(this.DoorGroupsGrid, ViewName);
            this.layoutPersister.SaveLayout(this.GrdComponents, GrdComponentsName);
        }

        /// <summary>
        ///  Loads the layout.
        /// </summary>
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.DoorGroupsGrid, ViewName);
            this.layoutPersister.LoadLayout(this.GrdComponents, GrdComponentsName);
        }

        public DoorGroupsGridView(IGridLayoutPersister layoutPersister, IGridExporter gridExporter, IGridPrintPreview gridPrintPreview, IPrintLockingplanMatrix printLockingplanMatrix)
        {
            if (layoutPersister == null)
            {
                throw new ArgumentNullException("layoutPersister");
            }

            if (gridExporter == null)
            {
                throw new ArgumentNullException("gridExporter");
            }

            if (gridPrintPreview == null)
            {
                throw new ArgumentNullException("gridPrintPreview");
            }

            // Must run before LoadLayout, because the grid fields it restores are created by the
            // XAML.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            this.printLockingplanMatrix = printLockingplanMatrix;
            // Called after the fields are assigned, since it uses the layout persister.
            this.LoadLayout();
        }

        public void ShowPrintPreview()
        {
            // The window hosting this control is passed along with the grid, so the preview
            // belongs to that window.
            this.gridPrintPreview.ShowPrintPreview(this.DoorGroupsGrid, Window.GetWindow(this.Parent));
        }

        public void ExportToXls()
        {
            this.gridExporter.ExportToXls(this.DoorGroupsGrid);
        }

        public void PrintLockinplanMatrix()
        {
            this.printLockingplanMatrix.PrintLockinplanMatrix();
        }
    }
}
