/*
 * Code-behind for the Standard-edition media grid, which stores and restores the layouts of four
 * grids under fixed keys. The constructor rejects missing services, builds the XAML, subscribes to
 * the designation-reorder dialog closing, and then loads the saved layouts. When that dialog
 * closes with parameters, the main grid's sorting is replaced by an ascending sort on the
 * designation sequence number. Export, print preview and lockin plan printing are forwarded to
 * injected services, and Dispose ends the messenger subscription.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using DevExpress.Xpf.Grid;

using GalaSoft.MvvmLight.Messaging;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media.Views.Standard
{
    [PhilosophySpecific(Philosophy.Standard)]
    public sealed partial class MediaGridView : ICanSaveMyLayout, IDisposable, ICanExportGrid, ICanPrintPreviewGrid, ICanPrintLockinplanMatrix, ISynchronizationAware
    {
        #region Private fields

        /// <summary>
        /// The main-grid and jobs-grid keys match the Focus view's keys; the two component-grid
        /// keys carry a "Grd" prefix and differ from the Focus keys.
        /// </summary>
        private const string ViewName = "Media.MediaGrid";
        private const string AllowedElectronicComponentsName = "Media.MediaGrid.GrdAllowedElectronicComponents";
        private const string AllowedMechanicalComponentsName = "Media.MediaGrid.GrdAllowedMechanicalComponents";
        private const string GrdJobsName = "Media.MediaGrid.GrdJobs";
        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;
        private readonly IMessenger viewModelMessenger;
        private readonly IPrintLockingplanMatrix printLockingplanMatrix;

        #endregion

        #region Implementation of ICanSaveMyLayout

        /// <summary>
        /// The grid-to-key pairs here must stay the same as in LoadLayout, or layouts would be
        /// restored onto the wrong grid.
        /// </summary>
        public void SaveLayout()
        {
            layoutPersister.SaveLayout(MediaGrid, ViewName);
            layoutPersister.SaveLayout(GrdAllowedElectronicComponents, AllowedElectronicComponentsName);
            layoutPersister.SaveLayout(GrdAllowedMechanicalComponents, AllowedMechanicalComponentsName);
            layoutPersister.SaveLayout(GrdJobs, GrdJobsName);
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(MediaGrid, ViewName);
            layoutPersister.LoadLayout(GrdAllowedElectronicComponents, AllowedElectronicComponentsName);
            layoutPersister.LoadLayout(GrdAllowedMechanicalComponents, AllowedMechanicalComponentsName);
            layoutPersister.LoadLayout(GrdJobs, GrdJobsName);
        }

        #endregion

        #region Construction

        public MediaGridView(IGridLayoutPersister layoutPersister, IGridExporter gridExporter, IMessenger viewModelMessenger, IGridPrintPreview gridPrintPreview, IPrintLockingplanMatrix printLockingplanMatrix)
        {
            if (layoutPersister is null)
            {
                throw new ArgumentNullException(nameof(layoutPersister));
            }

            if (gridExporter is null)
            {
                throw new ArgumentNullException(nameof(gridExporter));
            }

            if (viewModelMessenger is null)
            {
                throw new ArgumentNullException(nameof(viewModelMessenger));
            }

            if (gridPrintPreview is null)
            {
                throw new ArgumentNullException(nameof(gridPrintPreview));
            }

            // Must run before LoadLayout and before ResetSorting can run, because all four grids
            // are created by the XAML.
            InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            this.printLockingplanMatrix = printLockingplanMatrix;
            this.viewModelMessenger = viewModelMessenger;
            // Subscribed with this view as recipient, so Dispose's Unregister(this) removes the
            // subscription.
            this.viewModelMessenger.Register<ModalDialogClosedMessage<DesignationReorderViewModel>>(this, ResetSorting);
            LoadLayout();
        }

        /// <summary>
        /// Clears every active sort and makes DesignationSequentialNumber the only sort, ascending
        /// at index 0. For example, Name descending at index 0 and Date at index 1 both become None
        /// with index -1, and the designation column becomes Ascending at index 0. A column already
        /// sorted by designation is cleared and then set again. A null message or null parameters
        /// leave sorting unchanged.
        /// </summary>
        private void ResetSorting(ModalDialogClosedMessage<DesignationReorderViewModel> message)
        {
            if (message?.Parameters != null)
            {
                foreach (var c in MediaGrid.Columns)
                {
                    if (c.SortOrder != DevExpress.Data.ColumnSortOrder.None)
                    {
                        c.SortOrder = DevExpress.Data.ColumnSortOrder.None;
                        c.SortIndex = -1;
                    }

                    if (c.FieldName == nameof(MediumViewModel.DesignationSequentialNumber))
                    {
                        c.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                        c.SortIndex = 0;
                    }
                }
            }
        }

        #endregion

        public void ShowPrintPreview()
        {
            // The window containing the parent element is passed with the grid to the print
            // preview service.
            gridPrintPreview.ShowPrintPreview(MediaGrid, Window.GetWindow(this.Parent));
        }

        #region Implementation of IDisposable

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "MessengerService", Justification = "IOC container handles disposal")]
        public void Dispose()
        {
            // Only the messenger registration is removed; injected services are not disposed here.
            viewModelMessenger.Unregister(this);
        }

        #endregion

        #region Implementation of ICanExportGrid

        public void ExportToXls()
        {
            gridExporter.ExportToXls(MediaGrid);
        }

        #endregion

        #region Implementation of ICanPrintLockingplanMatrix

        public void PrintLockinplanMatrix()
        {
            // Hands the call to the injected service; the grid itself is not passed.
            printLockingplanMatrix.PrintLockinplanMatrix();
        }

        #endregion
    }
}
