/*
 * Code-behind for the error log grid view. It gives the shell print preview, Excel export and
 * layout save and load for the grid control declared in its XAML. Each operation delegates to an
 * injected service. The layout is stored under a fixed view name and restored while the view is
 * built.
 */
using System;
using System.Windows;
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Logging.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Logging.Views
{
    /// <summary>
    /// Interaction logic for ErrorLogGridView.xaml
    /// </summary>
    public sealed partial class ErrorLogGridView :
        ICanPrintPreviewGrid, ICanExportGrid, ICanSaveMyLayout
    {
        /// <summary>
        /// SaveLayout and LoadLayout share this key. A new value means layouts stored under the old
        /// key are no longer read by this view.
        /// </summary>
        private const string ViewName = "Logging.ErrorLogGrid";
        private readonly IGridPrintPreview gridPrintPreview;
        private readonly IGridExporter gridExporter;
        private readonly IGridLayoutPersister layoutPersister;

        public ErrorLogGridView(
            IGridLayoutPersister layoutPersister,
            IGridExporter gridExporter,
            IGridPrintPreview gridPrintPreview)
        {
            if (gridPrintPreview == null)
            {
                throw new ArgumentNullException("gridPrintPreview");
            }
            if (layoutPersister == null)
            {
                throw new ArgumentNullException("layoutPersister");
            }
            if (gridExporter == null)
            {
                throw new ArgumentNullException("gridExporter");
            }

            // InitializeComponent has to run before LoadLayout, because the XAML creates the grid
            // control that the layout is applied to.
            InitializeComponent();

            this.gridPrintPreview = gridPrintPreview;
            this.gridExporter = gridExporter;
            this.layoutPersister = layoutPersister;

            LoadLayout();
        }

        public void ShowPrintPreview()
        {
            // Window.GetWindow(Parent) finds the window that contains this view's parent and
            // passes it to the preview as its owner.
            gridPrintPreview.ShowPrintPreview(
                ErrorLogGrid,
                Window.GetWindow(Parent));
        }

        public void SaveLayout()
        {
            layoutPersister.SaveLayout(ErrorLogGrid, ViewName);
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(ErrorLogGrid, ViewName);
        }

        /// <summary>
        /// Hands the grid control to the exporter; the file handling belongs to the injected
        /// service.
        /// </summary>
        public void ExportToXls()
        {
            gridExporter.ExportToXls(ErrorLogGrid);
        }
    }
}
