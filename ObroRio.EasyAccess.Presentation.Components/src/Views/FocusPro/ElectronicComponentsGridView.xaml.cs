/*
 * A WPF user control for the electronic components grid, marked for both the FocusPro and Foreign
 * philosophies. It also holds four detail grids: assigned door groups, blacklisted media, allowed
 * media and transfers. The constructor checks three of its services for null and builds the XAML.
 * It stores the services and then restores all five grid layouts. Layouts are saved and loaded per
 * grid under fixed keys, each prefixed with the view key, so one grid's settings never overwrite
 * another's. Export and print preview use only the main grid, and lockingplan matrix printing is
 * passed to its service.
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
    ///   Electronic Components Grid View.
    ///  </summary>
    ///--------------------------------------------------------------------------
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
    public sealed partial class ElectronicComponentsGridView : UserControl, ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid, ISynchronizationAware, ICanPrintLockinplanMatrix
    {
        /// <summary>
        /// Base key for the main grid; the detail-grid keys below extend it with their grid's name.
        /// </summary>
        private const string ViewName = "Components.ElectronicComponentsGrid";

        private const string GrdAssignedDoorGroupsName = "Components.ElectronicComponentsGrid.GrdAssignedDoorGroups";

        private const string GrdBlackListedMediaName = "Components.ElectronicComponentsGrid.GrdBlackListedMedia";

        private const string GrdAllowedMediaName = "Components.ElectronicComponentsGrid.GrdAllowedMedia";

        private const string GrdTransfersName = "Components.ElectronicComponentsGrid.GrdTransfers";

        /// <summary>
        /// Restores and stores column layouts, addressed by grid and key.
        /// </summary>
        private readonly IGridLayoutPersister layoutPersister;

        private readonly IGridExporter gridExporter;

        private readonly IGridPrintPreview gridPrintPreview;

        private readonly IPrintLockingplanMatrix printLockingplanMatrix;

        public ElectronicComponentsGridView(IGridLayoutPersister layoutPersister, IGridExporter gridExporter, IGridPrintPreview gridPrintPreview, IPrintLockingplanMatrix printLockingplanMatrix)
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

            // Creates the grid fields that LoadLayout needs, so it has to come first.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            this.printLockingplanMatrix = printLockingplanMatrix;
            // Restores layouts at construction, so saved column settings show up before the user
            // works with the grids.
            this.LoadLayout();
        }

        /// <summary>
        ///  Loads the layout.
        /// </summary>
        public void LoadLayout()
        {
            // Each load pairs a grid with the same key that SaveLayout uses for it; a grid added
            // to only one of the two methods would lose its settings.
            this.layoutPersister.LoadLayout(this.ElectronicComponentsGrid, ViewName);
            this.layoutPersister.LoadLayout(this.GrdAssignedDoorGroups, GrdAssignedDoorGroupsName);
            this.layoutPersister.LoadLayout(this.GrdBlackListedMedia, GrdBlackListedMediaName);
            this.layoutPersister.LoadLayout(this.GrdAllowedMedia, GrdAllowedMediaName);
            this.layoutPersister.LoadLayout(this.GrdTransfers, GrdTransfersName);
        }

        /// <summary>
        ///  Saves the layout.
        /// </summary>
        public void SaveLayout()
        {
            // Same grid and key pairs as LoadLayout, so the next construction restores exactly
            // what is written here.
            this.layoutPersister.SaveLayout(this.ElectronicComponentsGrid, ViewName);
            this.layoutPersister.SaveLayout(this.GrdAssignedDoorGroups, GrdAssignedDoorGroupsName);
            this.layoutPersister.SaveLayout(this.GrdBlackListedMedia, GrdBlackListedMediaName);
            this.layoutPersister.SaveLayout(this.GrdAllowedMedia, GrdAllowedMediaName);
            this.layoutPersister.SaveLayout(this.GrdTransfers, GrdTransfersName);
        }

        /// <summary>
        ///  Exports to xls File.
        /// </summary>
        public void ExportToXls()
        {
            // The detail grids are not part of the export.
            this.gridExporter.ExportToXls(this.ElectronicComponentsGrid);
        }

        /// <summary>
        ///  Shows the print preview.
        /// </summary>
        public void ShowPrintPreview()
        {
            // The hosting window is looked up from the parent so the preview is tied to it.
            this.gridPrintPreview.ShowPrintPreview(this.ElectronicComponentsGrid, Window.GetWindow(this.Parent));
        }

        public void PrintLockinplanMatrix()
        {
            this.printLockingplanMatrix.PrintLockinplanMatrix();
        }
    }
}
