/*
 * Code-behind for the archived job transfers view, a job grid with a nested changes grid. The
 * constructor rejects null services, creates the XAML controls, then restores both grids' saved
 * layouts. Layout is saved and loaded under two fixed keys. Print preview and XLS export act on
 * the job grid only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Jobs.Views
{
    /// <summary>
    /// Interaction logic for JobTransfersArchivedGridView.xaml
    /// </summary>
    public sealed partial class JobTransfersArchivedGridView : UserControl, ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid, ISynchronizationAware
    {
        /// <summary>
        /// Key for the main grid's layout; it differs from the active grid view's key, so the two
        /// views keep separate layouts.
        /// </summary>
        private const string ViewName = "Jobs.JobsArchivedGrid";
        /// <summary>
        /// Key for the nested changes grid's layout.
        /// </summary>
        private const string GrdChangesName = "Jobs.JobsArchivedGrid.GrdChanges";

        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="layoutPersister">Layout persister service</param>
        /// <param name="gridExporter">Grid exporter service</param>
        /// <param name="gridPrintPreview">Grid print preview service</param>
        public JobTransfersArchivedGridView(
            IGridLayoutPersister layoutPersister,
            IGridExporter gridExporter,
            IGridPrintPreview gridPrintPreview)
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

            // This must run before LoadLayout, because JobGrid and GrdChanges only exist after the
            // XAML is initialized.
            this.InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;

            // Restores any saved column layout as soon as the view is built.
            this.LoadLayout();
        }

        /// <summary>
        /// Save layout event.
        /// </summary>
        public void SaveLayout()
        {
            // Both grids are saved, each under its own key, so the nested grid's layout is kept
            // separately.
            this.layoutPersister.SaveLayout(JobGrid, ViewName);
            this.layoutPersister.SaveLayout(GrdChanges, GrdChangesName);
        }

        /// <summary>
        /// Load layout event.
        /// </summary>
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(JobGrid, ViewName);
            this.layoutPersister.LoadLayout(GrdChanges, GrdChangesName);
        }

        /// <summary>
        /// Creates the print preview.
        /// </summary>
        public void ShowPrintPreview()
        {
            // The print preview window is owned by the window that contains this control's parent.
            this.gridPrintPreview.ShowPrintPreview(this.JobGrid, Window.GetWindow(this.Parent));
        }

        /// <summary>
        /// Exports grid to xls file.
        /// </summary>
        public void ExportToXls()
        {
            // Only JobGrid is exported; the nested changes grid is not passed to the exporter.
            this.gridExporter.ExportToXls(this.JobGrid);
        }
    }
}
