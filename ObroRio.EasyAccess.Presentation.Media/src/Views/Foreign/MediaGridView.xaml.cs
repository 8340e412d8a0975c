/*
 * Code-behind for the Foreign-edition media grid, which has a single grid stored under its own
 * layout key. The constructor rejects missing services, builds the XAML, subscribes to the
 * designation-reorder dialog closing, and then loads the saved layout. When that dialog closes
 * with parameters, all column sorting is replaced by an ascending sort on OrderNumber. Export goes
 * through the generic exporter with a localized file name, print preview goes through the injected
 * service, and Dispose unsubscribes from the messenger.
 */
using System;
using System.Windows;

using DevExpress.Xpf.Grid;

using GalaSoft.MvvmLight.Messaging;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Presentation.Export;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Foreign;

namespace ObroRio.EasyAccess.Presentation.Media.Views.Foreign
{
    [PhilosophySpecific(Philosophy.Foreign)]
    public sealed partial class MediaGridView : ICanSaveMyLayout, IDisposable, ICanExportGrid, ICanPrintPreviewGrid, ISynchronizationAware
    {
        #region Private fields

        /// <summary>
        /// Unlike the Standard and Focus views, this key ends in ".Foreign", so this grid's saved
        /// layout is kept apart from theirs.
        /// </summary>
        private const string ViewName = "Media.MediaGrid.Foreign";
        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;
        private readonly IMessenger viewModelMessenger;

        #endregion

        #region Implementation of ICanSaveMyLayout

        public void SaveLayout()
        {
            layoutPersister.SaveLayout(MediaGrid, ViewName);
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(MediaGrid, ViewName);
        }

        #endregion

        #region Construction

        public MediaGridView(IGridLayoutPersister layoutPersister, IGridExporter gridExporter, IMessenger viewModelMessenger, IGridPrintPreview gridPrintPreview)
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

            // Must precede LoadLayout and any ResetSorting call, because MediaGrid is created by
            // the XAML.
            InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            this.viewModelMessenger = viewModelMessenger;
            this.viewModelMessenger.Register<ModalDialogClosedMessage<DesignationReorderViewModel>>(this, ResetSorting);
            LoadLayout();
        }

        /// <summary>
        /// Clears every sorted column and makes OrderNumber the only sort, ascending at index 0.
        /// For example, columns sorted as Name at index 0 and Status at index 1 both become None
        /// with index -1, and OrderNumber becomes Ascending at index 0. If OrderNumber was already
        /// sorted, it is cleared and then set again. A null message or null parameters leave
        /// sorting unchanged.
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

                    if (c.FieldName == nameof(MediumViewModel.OrderNumber))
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
            gridPrintPreview.ShowPrintPreview(MediaGrid, Window.GetWindow(this.Parent));
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Removes every handler registered with this view as recipient.
            viewModelMessenger.Unregister(this);
        }

        #endregion

        #region Implementation of ICanExportGrid

        public void ExportToXls()
        {
            // Uses ExportGeneric with a localized file name rather than the ExportToXls call used
            // by the Standard and Focus views.
            gridExporter.ExportGeneric(MediaGrid, ExportStrings.MediaExportFileName);
        }

        #endregion
    }
}
