/*
 * Code-behind for a view with two grids, DevicesGrid and GrdJobs. The constructor loads both grid
 * layouts through an injected persister, and SaveLayout stores them under fixed keys. Print
 * preview and XLS export go to injected services and act on DevicesGrid only.
 */
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Devices.Views
{
    public sealed partial class DevicesGridView : UserControl, ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid
    {
        #region Constants
        /// <summary>
        /// SaveLayout and LoadLayout use the same key for each grid, so a layout saved under one of
        /// these strings is read back under that same string.
        /// </summary>
        private const string ViewName = "Devices.DevicesGrid";
        private const string GrdJobsName = "Devices.DevicesGrid.GrdJobs";
        #endregion

        #region Fields
        private readonly IGridPrintPreview gridPrintPreview;
        private readonly IGridExporter gridExporter;
        private readonly IGridLayoutPersister layoutPersister;
        #endregion

        #region Ctor

        public DevicesGridView(IGridLayoutPersister layoutPersister, IGridPrintPreview gridPrintPreview, IGridExporter gridExporter)
        {
            // All three services are checked before InitializeComponent, so a missing one fails
            // construction at once and the methods below can use the fields without null checks.
            if (layoutPersister == null)
            {
                throw new ArgumentNullException("layoutPersister");
            }
            if (gridPrintPreview == null)
            {
                throw new ArgumentNullException("gridPrintPreview");
            }
            if (gridExporter == null)
            {
                throw new ArgumentNullException("gridExporter");
            }
            
            this.InitializeComponent();
            this.gridPrintPreview = gridPrintPreview;
            this.gridExporter = gridExporter;
            this.layoutPersister = layoutPersister;

            // This runs after InitializeComponent and after the fields are assigned, because it
            // needs both the named grids that InitializeComponent creates and the persister.
            this.LoadLayout();

        }
        #endregion

        #region Interface Implementation
        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.DevicesGrid, ViewName);
            this.layoutPersister.SaveLayout(this.GrdJobs, GrdJobsName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.DevicesGrid, ViewName);
            this.layoutPersister.LoadLayout(this.GrdJobs, GrdJobsName);
        }

        public void ShowPrintPreview()
        {
            // Window.GetWindow finds the window that contains the control's parent, and that
            // window is passed to the preview service with the grid.
            this.gridPrintPreview.ShowPrintPreview(this.DevicesGrid, Window.GetWindow(this.Parent));
        }

        public void ExportToXls()
        {
            this.gridExporter.ExportToXls(this.DevicesGrid);
        }
        #endregion

    }
}
