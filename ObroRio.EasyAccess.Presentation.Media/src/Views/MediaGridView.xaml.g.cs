namespace ObroRio.EasyAccess.Presentation.Media.Views
{
    using ObroRio.EasyAccess.Common.Core;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Localization;
    using ObroRio.EasyAccess.Data.Model;
    using ObroRio.EasyAccess.Data.WriteStore;
    using ObroRio.EasyAccess.Presentation.Common;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.CustomControls;
    using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;

    /// <summary>
    /// MediaGridView
    /// </summary>
    [PhilosophySpecific(new [] {
            ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy.FocusPro})]
    public sealed partial class MediaGridView : System.Windows.Controls.UserControl, ICanSaveMyLayout, IDisposable, ICanExportGrid, ICanPrintPreviewGrid, ISynchronizationAware, ICanPrintLockinplanMatrix {
        
        private const string ViewName = "Media.MediaGrid";

        private const string GrdAccessProfilesName = "Media.MediaGrid.GrdAccessProfiles";

        private const string GrdBlackListElectronicComponentsName = "Media.MediaGrid.GrdBlackListElectronicComponents";

        private const string GrdAllowedElectronicComponentsName = "Media.MediaGrid.GrdAllowedElectronicComponents";

        private const string GrdAllowedMechanicalComponentswName = "Media.MediaGrid.GrdAllowedMechanicalComponents";

        private const string GrdJobsName = "Media.MediaGrid.GrdJobs";

        #pragma warning disable 649

        private readonly IGridLayoutPersister layoutPersister;

        private readonly IGridExporter gridExporter;

        private readonly IGridPrintPreview gridPrintPreview;

        private readonly GalaSoft.MvvmLight.Messaging.IMessenger viewModelMessenger;

        private readonly IPrintLockingplanMatrix printLockingplanMatrix;

        #pragma warning restore 649

        /// <summary>
        /// Saves user interface layout of the grids.
        /// </summary>
        public void SaveLayout() {
            this.layoutPersister.SaveLayout(this.MediaGrid, ViewName);
            this.layoutPersister.SaveLayout(this.GrdAccessProfiles, GrdAccessProfilesName);
            this.layoutPersister.SaveLayout(this.GrdBlackListElectronicComponents, GrdBlackListElectronicComponentsName);
            this.layoutPersister.SaveLayout(this.GrdAllowedElectronicComponents, GrdAllowedElectronicComponentsName);
            this.layoutPersister.SaveLayout(this.GrdAllowedMechanicalComponents, GrdAllowedMechanicalComponentswName);
            this.layoutPersister.SaveLayout(this.GrdJobs, GrdJobsName);
        }
        
        /// <summary>
        /// Loads user interface layout into the grids.
        /// </summary>
        public void LoadLayout() {
            this.layoutPersister.LoadLayout(this.MediaGrid, ViewName);
            this.layoutPersister.LoadLayout(this.GrdAccessProfiles, GrdAccessProfilesName);
            this.layoutPersister.LoadLayout(this.GrdBlackListElectronicComponents, GrdBlackListElectronicComponentsName);
            this.layoutPersister.LoadLayout(this.GrdAllowedElectronicComponents, GrdAllowedElectronicComponentsName);
            this.layoutPersister.LoadLayout(this.GrdAllowedMechanicalComponents, GrdAllowedMechanicalComponentswName);
            this.layoutPersister.LoadLayout(this.GrdJobs, GrdJobsName);
        }
        
        /// <summary>
        /// Initializes a new instance of the MediaGridView type.
        /// </summary>
        /// <param name="layoutPersister">A grid layout persister.</param>
        /// <param name="gridExporter">A grid exporter.</param>
        /// <param name="viewModelMessenger">The messenger of the view model</param>
        /// <param name="gridPrintPreview">A grid print preview</param>
        /// <exception cref="T:System.ArgumentNullException">
        ///    <para><paramref name="layoutPersister"/> is null.</para>
        ///    <para>-or-</para>
        ///    <para><paramref name="gridExporter"/> is null.</para>
        ///    <para>-or-</para>
        ///    <para><paramref name="viewModelMessenger"/> is null.</para>
        ///    <para>-or-</para>
        ///    <para><paramref name="gridPrintPreview"/> is null.</para>
        /// </exception>
        public MediaGridView(
                    IGridLayoutPersister layoutPersister, 
                    IGridExporter gridExporter, 
                    GalaSoft.MvvmLight.Messaging.IMessenger viewModelMessenger, 
                    IGridPrintPreview gridPrintPreview, 
                    IPrintLockingplanMatrix printLockingplanMatrix) {
            if ((layoutPersister == null)) {
                throw new System.ArgumentNullException("layoutPersister");
            }
            if ((gridExporter == null)) {
                throw new System.ArgumentNullException("gridExporter");
            }
            if ((viewModelMessenger == null)) {
                throw new System.ArgumentNullException("viewModelMessenger");
            }
            if ((gridPrintPreview == null)) {
                throw new System.ArgumentNullException("gridPrintPreview");
            }
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            this.printLockingplanMatrix = printLockingplanMatrix;
            this.viewModelMessenger = viewModelMessenger;
            this.viewModelMessenger.Register<ModalDialogClosedMessage<DesignationReorderViewModel>>(this, ResetSorting);
            this.LoadLayout();
        }

        private void ResetSorting(ModalDialogClosedMessage<DesignationReorderViewModel> message)
        {
            if (message?.Parameters != null)
            {
                foreach (DevExpress.Xpf.Grid.GridColumn c in this.MediaGrid.Columns)
                {
                    if (c.SortOrder != DevExpress.Data.ColumnSortOrder.None)
                    {
                        c.SortOrder = DevExpress.Data.ColumnSortOrder.None;
                        c.SortIndex = -1;
                    }

                    if (c.FieldName == "DesignationSequentialNumber")
                    {
                        c.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                        c.SortIndex = 0;
                    }
                }
            }
        }

        public void PrintLockinplanMatrix()
        {
            this.printLockingplanMatrix.PrintLockinplanMatrix();
        }

        /// <summary>
        /// Shows a print preview window.
        /// </summary>
        public void ShowPrintPreview() {
            this.gridPrintPreview.ShowPrintPreview(this.MediaGrid, Window.GetWindow(this.Parent));
        }

        /// <summary>
        /// Unregisters from the view model messenger.
        /// </summary>
        public void Dispose() {
            this.viewModelMessenger.Unregister(this);
        }

        /// <summary>
        /// Exports the current MediaGrid.
        /// </summary>
        public void ExportToXls() {
            this.gridExporter.ExportToXls(this.MediaGrid);
        }

    }
}
