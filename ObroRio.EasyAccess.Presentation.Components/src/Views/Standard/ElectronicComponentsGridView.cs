/*
 * A standard-philosophy user control that holds the main electronic components grid and the
 * whitelisted media and transfers grids, and passes each toolbar capability to an injected
 * service. Saving and loading layouts cover all three grids, each under its own fixed key. Export
 * to XLS and print preview act on the main grid only. The constructor null-checks the persister,
 * exporter and print-preview services, builds the XAML content and then restores the saved
 * layouts.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Components.Views.Standard
{
    [PhilosophySpecific(Philosophy.Standard)]
    public sealed partial class ElectronicComponentsGridView : UserControl, ICanSaveMyLayout, ICanExportGrid, 
                                                               ICanPrintPreviewGrid, ISynchronizationAware, ICanPrintLockinplanMatrix
    {
        /// <summary>
        /// The main grid's layout is stored under the view's own key, and each extra grid uses that
        /// key with its control name appended.
        /// </summary>
        private const string ViewName = "Components.ElectronicComponentsGrid";
        private const string GrdWhiteListedMediaName = "Components.ElectronicComponentsGrid.GrdWhiteListedMedia";
        private const string GrdTransfersName = "Components.ElectronicComponentsGrid.GrdTransfers";

        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;
        private readonly IPrintLockingplanMatrix printLockingplanMatrix;

        
        public ElectronicComponentsGridView(IGridLayoutPersister layoutPersister, IGridExporter gridExporter, IGridPrintPreview gridPrintPreview, 
                                            IPrintLockingplanMatrix printLockingplanMatrix)
        {
            if (layoutPersister == null) throw new ArgumentNullException(nameof(layoutPersister));
            if (gridExporter == null) throw new ArgumentNullException(nameof(gridExporter));
            if (gridPrintPreview == null) throw new ArgumentNullException(nameof(gridPrintPreview));

            this.InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            this.printLockingplanMatrix = printLockingplanMatrix;

            // This runs last, once InitializeComponent has created the grid fields and the
            // persister has been assigned.
            this.LoadLayout();
        }
        
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.ElectronicComponentsGrid, ViewName);
            this.layoutPersister.LoadLayout(this.GrdWhiteListedMedia, GrdWhiteListedMediaName);
            this.layoutPersister.LoadLayout(this.GrdTransfers, GrdTransfersName);
        }
        
        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.ElectronicComponentsGrid, ViewName);
            this.layoutPersister.SaveLayout(this.GrdWhiteListedMedia, GrdWhiteListedMediaName);
            this.layoutPersister.SaveLayout(this.GrdTransfers, GrdTransfersName);
        }

        public void ExportToXls()
        {
            this.gridExporter.ExportToXls(this.ElectronicComponentsGrid);
        }

        public void ShowPrintPreview()
        {
            // The preview opens against the window that hosts this control's parent.
            this.gridPrintPreview.ShowPrintPreview(this.ElectronicComponentsGrid, Window.GetWindow(this.Parent));
        }

        public void PrintLockinplanMatrix()
        {
            // This forwards to the injected service with no argument, so what gets printed is
            // decided there and not by this view.
            this.printLockingplanMatrix.PrintLockinplanMatrix();
        }
    }
}
