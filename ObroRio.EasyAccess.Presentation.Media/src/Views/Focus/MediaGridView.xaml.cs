/*
 * Code-behind for the Focus-edition media grid, which stores and restores the layouts of six grids
 * under fixed keys. The constructor rejects missing services, builds the XAML, subscribes to the
 * designation-reorder dialog closing, and then loads the saved layouts. When that dialog closes
 * with parameters, the main grid's sorting is replaced by an ascending sort on the designation
 * sequence number. Export, print preview and lockin plan printing are forwarded to injected
 * services, and Dispose ends the messenger subscription.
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

namespace ObroRio.EasyAccess.Presentation.Media.Views.Focus
{
    [PhilosophySpecific(Philosophy.Focus)]
    public sealed partial class MediaGridView : ICanSaveMyLayout, IDisposable, ICanExportGrid, ICanPrintPreviewGrid, ICanPrintLockinplanMatrix, ISynchronizationAware
    {
        #region Private fields

        /// <summary>
        /// Each key identifies one grid's stored layout; the main-grid and jobs-grid keys are the
        /// same strings used by the Standard view, while the other four keys are used only here.
        /// </summary>
        private const string ViewName = "Media.MediaGrid";
        private const string ElectronicComponentsListName = "Media.MediaGrid.ElectronicComponentsList";
        private const string BlackListElectronicComponentsName = "Media.MediaGrid.BlackListElectronicComponents";
        private const string AllowedElectronicComponentsName = "Media.MediaGrid.AllowedElectronicComponents";
        private const string AllowedMechanicalComponentsName = "Media.MediaGrid.AllowedMechanicalComponents";
        private const string GrdJobsName = "Media.MediaGrid.GrdJobs";
        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;
        /// <summary>
        /// Used both to subscribe in the constructor and to unsubscribe in Dispose, so the same
        /// instance must serve both calls.
        /// </summary>
        private readonly IMessenger viewModelMessenger;
        private readonly IPrintLockingplanMatrix printLockingplanMatrix;

        #endregion

        #region Implementation of ICanSaveMyLayout

        /// <summary>
        /// Each grid is saved under its own key; LoadLayout must use the same grid-to-key pairs or
        /// layouts would be restored onto the wrong grid.
        /// </summary>
        public void SaveLayout()
        {
            layoutPersister.SaveLayout(MediaGrid, ViewName);
            layoutPersister.SaveLayout(ElectronicComponentsList, ElectronicComponentsListName);
            layoutPersister.SaveLayout(BlackListElectronicComponents, BlackListElectronicComponentsName);
            layoutPersister.SaveLayout(AllowedElectronicComponents, AllowedElectronicComponentsName);
            layoutPersister.SaveLayout(AllowedMechanicalComponents, AllowedMechanicalComponentsName);
            layoutPersister.SaveLayout(GrdJobs, GrdJobsName);
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(MediaGrid, ViewName);
            layoutPersister.LoadLayout(ElectronicComponentsList, ElectronicComponentsListName);
            layoutPersister.LoadLayout(BlackListElectronicComponents, BlackListElectronicComponentsName);
            layoutPersister.LoadLayout(AllowedElectronicComponents, AllowedElectronicComponentsName);
            layoutPersister.LoadLayout(AllowedMechanicalComponents, AllowedMechanicalComponentsName);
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

            // Must run before LoadLayout and before any message can reach ResetSorting, because
            // the grids are created by the XAML.
            InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            this.printLockingplanMatrix = printLockingplanMatrix;
            this.viewModelMessenger = viewModelMessenger;
            this.viewModelMessenger.Register<ModalDialogClosedMessage<DesignationReorderViewModel>>(this, ResetSorting);
            // Runs last so saved layouts are applied to grids that already exist.
            LoadLayout();
        }

        /// <summary>
        /// Clears every active sort and makes DesignationSequentialNumber the only and first sort
        /// key. For example, with Name descending at index 0 and Date ascending at index 1, both
        /// become None with index -1, and the designation column becomes Ascending at index 0. If
        /// the designation column was already sorted, it is cleared first and then set again.
        /// Messages without parameters leave the sort unchanged.
        /// </summary>
        private void ResetSorting(ModalDialogClosedMessage<DesignationReorderViewModel> message)
        {
            if (message != null && message.Parameters != null)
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
            // The window containing the parent element is passed along with the grid.
            gridPrintPreview.ShowPrintPreview(MediaGrid, Window.GetWindow(this.Parent));
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Dispose only removes the messenger registration; the injected services are not disposed
        /// here.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "MessengerService", Justification = "IOC container handles disposal")]
        public void Dispose()
        {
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
            printLockingplanMatrix.PrintLockinplanMatrix();
        }

        #endregion
    }
}
