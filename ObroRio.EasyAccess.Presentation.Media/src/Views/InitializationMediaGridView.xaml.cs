/*
 * Hosts the initialization media grid and routes the capabilities it implements to injected
 * services: print preview, Excel export, layout saving and matrix printing. Two layouts are
 * persisted, the InitializationMediaGrid control under ViewName and the GrdData control under
 * GrdDataName. Both are restored when the view is constructed and saved together by SaveLayout.
 */
using System;
using System.Windows;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Presentation.Media.Views
{
    public partial class InitializationMediaGridView : UserControl, ICanPrintPreviewGrid, ICanExportGrid, ICanSaveMyLayout, ICanPrintLockinplanMatrix
    {
        #region Fields
        private const string ViewName = "Media.InitializationMediaGrid";
        private const string GrdDataName = "Media.InitializationMediaGrid.GrdData";

        private readonly IGridPrintPreview gridPrintPreview;
        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridExporter gridExporter;
        private readonly IPrintLockingplanMatrix printLockingplanMatrix;
        #endregion Fields

        /// <summary>
        /// Throws ArgumentNullException if the layout persister, exporter or print-preview service
        /// is null, before any component is initialized.
        /// </summary>
        public InitializationMediaGridView(IGridLayoutPersister layoutPersister, IGridExporter gridExporter, IGridPrintPreview gridPrintPreview, IPrintLockingplanMatrix printLockingplanMatrix)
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

            // InitializeComponent must come before LoadLayout, because it assigns the
            // InitializationMediaGrid and GrdData fields that LoadLayout hands to the persister.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            this.printLockingplanMatrix = printLockingplanMatrix;
            this.LoadLayout();
        }

        public void PrintLockinplanMatrix()
        {
            // Nothing from this view is passed on; the injected service is called without
            // arguments.
            printLockingplanMatrix.PrintLockinplanMatrix();
        }

        public void ShowPrintPreview()
        {
            // The owner window is looked up from the parent element at call time. Window.GetWindow
            // returns null when the view is not yet inside a window.
            gridPrintPreview.ShowPrintPreview(InitializationMediaGrid, Window.GetWindow(this.Parent));
        }

        public void SaveLayout()
        {
            layoutPersister.SaveLayout(InitializationMediaGrid, ViewName);
            layoutPersister.SaveLayout(GrdData, GrdDataName);
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(InitializationMediaGrid, ViewName);
            layoutPersister.LoadLayout(GrdData, GrdDataName);
        }

        public void ExportToXls()
        {
            // Only InitializationMediaGrid is exported; GrdData is not part of the export.
            gridExporter.ExportToXls(InitializationMediaGrid);
        }
    }
}
