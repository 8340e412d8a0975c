/*
 * Gives a Focus-philosophy view of electronic components that is made of five DevExpress grids,
 * and persists, exports and prints them through injected services. The constructor checks its
 * dependencies, builds the XAML content, stores the services and then applies each grid's saved
 * layout. LoadLayout and SaveLayout pass each grid to the persister under its own constant key, so
 * a layout saved for a grid is read back into that same grid. Export and print preview work on the
 * main grid alone. Printing the matrix is passed straight to its service.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Views.Focus
{
    using System;
    using System.Windows;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;

    /// <summary>
    /// Interaction logic for ElectronicComponentsGridView.
    /// </summary>
    [PhilosophySpecific(Philosophy.Focus)]
    public sealed partial class ElectronicComponentsGridView : ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid, ISynchronizationAware, ICanPrintLockinplanMatrix
    {
        /// <summary>
        /// Each constant is the persister key for one grid. LoadLayout and SaveLayout must pair a
        /// grid with the same key, or a saved layout would be restored into another grid or not
        /// found at all.
        /// </summary>
        private const string ViewName = "Components.ElectronicComponentsGrid";
        private const string GridControlMediaWhiteListName = "Components.ElectronicComponentsGrid.GridControlMediaWhiteList";
        private const string GridControlBlackListedMediaName = "Components.ElectronicComponentsGrid.GridControlBlackListedMedia";
        private const string GridControlAllowedMediaName = "Components.ElectronicComponentsGrid.GridControlAllowedMedia";
        private const string GridControlElectronicComponentsJobsName = "Components.ElectronicComponentsGrid.GridControlElectronicComponentsJobs";

        /// <summary>
        /// Set once in the constructor and only read afterwards.
        /// </summary>
        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;
        private readonly IPrintLockingplanMatrix printLockingplanMatrix;

        /// <summary>
        /// Initializes a new instance of the <see cref="ElectronicComponentsGridView" /> class.
        /// </summary>
        /// <param name="layoutPersister">The layout persister.</param>
        /// <param name="gridExporter">The grid exporter.</param>
        /// <param name="gridPrintPreview">The grid print preview.</param>
        /// <param name="printLockingplanMatrix">The print Lockingplan matrix.</param>
        public ElectronicComponentsGridView(
            IGridLayoutPersister layoutPersister,
            IGridExporter gridExporter,
            IGridPrintPreview gridPrintPreview,
            IPrintLockingplanMatrix printLockingplanMatrix)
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

            // This has to run before LoadLayout at the end of the constructor, because the grid
            // fields it uses are created from the XAML here.
            this.InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            this.printLockingplanMatrix = printLockingplanMatrix;

            // Construction ends with every grid's stored layout already applied, so the user sees
            // the last saved column setup.
            this.LoadLayout();
        }

        /// <summary>
        /// Loads the user layout on demand.
        /// </summary>
        public void LoadLayout()
        {
            // The calls follow the same grid-to-key pairing as SaveLayout, so each grid gets back
            // the layout stored under its own key.
            this.layoutPersister.LoadLayout(this.ElectronicComponentsGrid, ViewName);
            this.layoutPersister.LoadLayout(this.GridControlMediaWhiteList, GridControlMediaWhiteListName);
            this.layoutPersister.LoadLayout(this.GridControlBlackListedMedia, GridControlBlackListedMediaName);
            this.layoutPersister.LoadLayout(this.GridControlAllowedMedia, GridControlAllowedMediaName);
            this.layoutPersister.LoadLayout(this.GridControlElectronicComponentsJobs, GridControlElectronicComponentsJobsName);
        }

        /// <summary>
        /// Saves the user layout.
        /// </summary>
        public void SaveLayout()
        {
            // Each grid is saved under its own key, so the five stored layouts never overwrite one
            // another.
            this.layoutPersister.SaveLayout(this.ElectronicComponentsGrid, ViewName);
            this.layoutPersister.SaveLayout(this.GridControlMediaWhiteList, GridControlMediaWhiteListName);
            this.layoutPersister.SaveLayout(this.GridControlBlackListedMedia, GridControlBlackListedMediaName);
            this.layoutPersister.SaveLayout(this.GridControlAllowedMedia, GridControlAllowedMediaName);
            this.layoutPersister.SaveLayout(this.GridControlElectronicComponentsJobs, GridControlElectronicComponentsJobsName);
        }

        /// <summary>
        /// Exports the electronic components to XLS.
        /// </summary>
        public void ExportToXls()
        {
            // Only the main grid is exported. The four inner grids are not part of the file.
            this.gridExporter.ExportToXls(this.ElectronicComponentsGrid);
        }

        /// <summary>
        /// Shows the print preview.
        /// </summary>
        public void ShowPrintPreview()
        {
            // Window.GetWindow on the parent finds the window that hosts this view, and that
            // window is handed to the preview together with the grid.
            this.gridPrintPreview.ShowPrintPreview(this.ElectronicComponentsGrid, Window.GetWindow(this.Parent));
        }

        /// <summary>
        /// Prints the lockingplan matrix.
        /// </summary>
        public void PrintLockinplanMatrix()
        {
            // No grid is passed, so what gets printed depends only on the injected service.
            this.printLockingplanMatrix.PrintLockinplanMatrix();
        }
    }
}
