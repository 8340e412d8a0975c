using System;
using System.Windows;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Components.Views
{
    /// <summary>
    /// Interaction logic.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public sealed partial class MechanicalComponentsGridView : ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid, ICanPrintLockinplanMatrix
    {
        /// <summary>
        /// The Grids own view name. This is used when persisting layout, and MUST
        /// be unique application-wide.
        /// </summary>
        private const string ViewName = "Components.MechanicalComponentGrid";
        /// <summary>
        /// This is the layout key for the media grid. It must differ from ViewName so each grid
        /// keeps its own saved layout.
        /// </summary>
        private const string GrdMechanicalMediaName = "Components.MechanicalComponentGrid.GrdMechanicalMedia";
        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;
        private readonly IPrintLockingplanMatrix printLockingplanMatrix;


        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalComponentsGridView"/> class.
        /// </summary>
        /// <param name="layoutPersister">A <see cref="IGridLayoutPersister"/> to use when persisting layout.</param>
        /// <param name="gridExporter">A <see cref="IGridExporter"/> to use when exporting the grid.</param>
        /// <param name="gridPrintPreview">A <see cref="IGridPrintPreview"/> to use when displaying print preview for the grid.</param>
        /// <param name="printLockingplanMatrix">A <see cref="IPrintLockingplanMatrix"/> to use when printing the
        /// lockingplane matrix.</param>
        public MechanicalComponentsGridView(IGridLayoutPersister layoutPersister, IGridExporter gridExporter,
            IGridPrintPreview gridPrintPreview, IPrintLockingplanMatrix printLockingplanMatrix)
        {
            // printLockingplanMatrix is not checked, so it may be null here and will only fail
            // when PrintLockinplanMatrix is called.
            if (layoutPersister == null)
            {
                throw new ArgumentNullException(nameof(layoutPersister));
            }

            if (gridExporter == null)
            {
                throw new ArgumentNullException(nameof(gridExporter));
            }

            if (gridPrintPreview == null)
            {
                throw new ArgumentNullException(nameof(gridPrintPreview));
            }

            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            this.printLockingplanMatrix = printLockingplanMatrix;
            // The grids exist only after InitializeComponent, so the layout load below must follow
            // it.
            this.InitializeComponent();

            // Re-apply the current view layout, otherwise filtering will not be restored between sessions
            this.LoadLayout();
        }


        /// <summary>
        /// Saves the current layout.
        /// </summary>
        public void SaveLayout()
        {
            // Both grids are saved under separate keys. SaveLayout and LoadLayout must keep using
            // the same pair of names.
            this.layoutPersister.SaveLayout(this.MechanicalComponentsGrid, ViewName);
            this.layoutPersister.SaveLayout(this.GrdMechanicalMedia, GrdMechanicalMediaName);
        }

        /// <summary>
        /// Loads the current layout.
        /// </summary>
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.MechanicalComponentsGrid, ViewName);
            this.layoutPersister.LoadLayout(this.GrdMechanicalMedia, GrdMechanicalMediaName);
        }

        /// <summary>
        /// Exports the grid data as an Excel spreadsheet.
        /// </summary>
        public void ExportToXls()
        {
            // Only the upper components grid is exported, not the media grid.
            this.gridExporter.ExportToXls(this.MechanicalComponentsGrid);
        }

        /// <summary>
        /// Shows the print preview of the grid.
        /// </summary>
        public void ShowPrintPreview()
        {
            // The owner window comes from Parent, so the view must already sit inside the visual
            // tree when the preview is shown.
            this.gridPrintPreview.ShowPrintPreview(this.MechanicalComponentsGrid, Window.GetWindow(this.Parent));
        }

        /// <summary>
        /// Generates a printable representation of the lockingplane matrix.
        /// </summary>
        public void PrintLockinplanMatrix()
        {
            this.printLockingplanMatrix.PrintLockinplanMatrix();
        }
    }
}
