/*
 * Code-behind of the VNT grid view, which hands export and print preview of its GrdVnts grid to
 * services injected through the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.GarbeRia.Views
{
    public partial class VntGridView : UserControl, ICanExportGrid, ICanPrintPreviewGrid
    {
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;

        public VntGridView(IGridExporter gridExporter, IGridPrintPreview gridPrintPreview)
        {
            this.InitializeComponent();
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
        }

        public void ExportToXls()
        {
            this.gridExporter.ExportToXls(this.GrdVnts);
        }

        public void ShowPrintPreview()
        {
            // The window that holds this view's parent element is passed along with the grid, as
            // the preview's owner.
            this.gridPrintPreview.ShowPrintPreview(this.GrdVnts, Window.GetWindow(this.Parent));
        }
    }
}
