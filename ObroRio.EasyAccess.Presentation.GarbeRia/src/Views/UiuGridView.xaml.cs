/*
 * Code-behind for the UIU grid view that hosts six grids and connects them to injected layout,
 * export and print preview services. The constructor loads every grid's stored layout at once, and
 * SaveLayout writes them back under the same keys. Export and print preview act only on the main
 * UIU grid, and Dispose does nothing.
 */
using System;
using System.Windows;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.GarbeRia.Views
{
    /// <summary>
    /// Interaction logic for UiuGridView.xaml
    /// </summary>
    public sealed partial class UiuGridView : ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid
    {
        #region Private fields

        /// <summary>
        /// These names are the storage keys for both saving and loading; renaming one makes the
        /// earlier stored layout for that grid no longer load.
        /// </summary>
        private const string ViewName = "SeaNet.UIU.GrdUius";
        private const string GrdEleCompName = "SeaNet.GrdEleComp";
        private const string GrdTransfersName = "SeaNet.GrdTransfers";
        private const string GrdChangesName = "SeaNet.GrdChanges";
        private const string GrdComponentTransfersName = "SeaNet.GrdComponentTransfers";
        private const string GrdComponentChangesName = "SeaNet.GrdComponentChanges";
        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;

        #endregion

        #region Contructor

        public UiuGridView(IGridLayoutPersister layoutPersister, IGridExporter gridExporter, IGridPrintPreview gridPrintPreview)
        {
            // layoutPersister is needed right away, because the constructor calls LoadLayout on it
            // before returning.
            if (layoutPersister == null) throw new ArgumentNullException("layoutPersister");

            // The grid fields are created by the XAML initialization, so this must run before
            // LoadLayout touches them.
            InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            LoadLayout();
        }

        #endregion

        #region ICanSaveMyLayout implementation

        public void SaveLayout()
        {
            layoutPersister.SaveLayout(GrdUius,ViewName);
            layoutPersister.SaveLayout(GrdEleComp, GrdEleCompName);
            layoutPersister.SaveLayout(GrdTransfers, GrdTransfersName);
            layoutPersister.SaveLayout(GrdChanges, GrdChangesName);
            layoutPersister.SaveLayout(GrdComponentTransfers, GrdComponentTransfersName);
            layoutPersister.SaveLayout(GrdComponentChanges, GrdComponentChangesName);
        }

        /// <summary>
        /// Uses the same grid-to-key pairs as SaveLayout; the two lists must stay matched, or a
        /// grid's layout would be stored under one key and looked up under another.
        /// </summary>
        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdUius,ViewName);
            layoutPersister.LoadLayout(GrdEleComp, GrdEleCompName);
            layoutPersister.LoadLayout(GrdTransfers, GrdTransfersName);
            layoutPersister.LoadLayout(GrdChanges, GrdChangesName);
            layoutPersister.LoadLayout(GrdComponentTransfers, GrdComponentTransfersName);
            layoutPersister.LoadLayout(GrdComponentChanges, GrdComponentChangesName);
        }

        public void Dispose(bool dispose)
        {}

        #endregion

        #region Implementation of ICanExportGrid

        public void ExportToXls()
        {
            gridExporter.ExportToXls(GrdUius);
        }

        #endregion

        #region Implementation of ICanPrintPreviewGrid

        public void ShowPrintPreview()
        {
            // The print preview is tied to the window that contains this view, found through its
            // parent element.
            gridPrintPreview.ShowPrintPreview(GrdUius, Window.GetWindow(Parent));
        }

        #endregion
    }
}
