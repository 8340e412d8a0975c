using System;
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Jobs.Views
{
    /// <summary>
    /// Code-behind of job transfers view.
    /// </summary>
    public sealed partial class JobTransfersGridView : UserControl, ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid, ISynchronizationAware
    {
        /// <summary>
        /// The name of view for saving the layout of grid.
        /// </summary>
        private const string ViewName = "Jobs.JobsGrid";

        /// <summary>
        /// The name of view for saving the layout of child grid.
        /// </summary>
        private const string ChangesGridName = "Jobs.JobsGrid.ChangesGrid";

        /// <summary>
        /// These services are assigned once in the constructor and are never null afterwards, which
        /// the checks below guarantee.
        /// </summary>
        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="layoutPersister">Layout persister service</param>
        /// <param name="gridExporter">Grid exporter service</param>
        /// <param name="gridPrintPreview">Grid print preview service</param>
        public JobTransfersGridView(
            IGridLayoutPersister layoutPersister,
            IGridExporter gridExporter,
            IGridPrintPreview gridPrintPreview)
        {
            // All three services are required, so a null argument stops construction.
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

            // The grids named in the markup exist only after InitializeComponent, so it must run
            // before LoadLayout.
            this.InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;

            // Restores the stored column layout of both grids at construction time.
            this.LoadLayout();
        }

        /// <summary>
        /// Save layout event.
        /// </summary>
        public void SaveLayout()
        {
            // The key pairs here must match those in LoadLayout, or saved and loaded layouts will
            // not line up.
            this.layoutPersister.SaveLayout(JobGrid, ViewName);
            this.layoutPersister.SaveLayout(ChangesGrid, ChangesGridName);
        }

        /// <summary>
        /// Load layout event.
        /// </summary>
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(JobGrid, ViewName);
            this.layoutPersister.LoadLayout(ChangesGrid, ChangesGridName);
        }

        /// <summary>
        /// Exports grid to xls file.
        /// </summary>
        public void ExportToXls()
        {
            this.gridExporter.ExportToXls(this.JobGrid);
        }

        /// <summary>
        /// Creates the print preview.
        /// </summary>
        public void ShowPrintPreview()
        {
            // Window.GetWindow uses the parent element, so the view must already be placed in a
            // window for the preview to have an owner.
            this.gridPrintPreview.ShowPrintPreview(this.JobGrid, Window.GetWindow(this.Parent));
        }
    }
}
