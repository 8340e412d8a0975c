namespace ObroRio.EasyAccess.Presentation.Components.Views.Foreign
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using DevExpress.Data;
    using DevExpress.Xpf.Grid;

    using GalaSoft.MvvmLight.Messaging;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Export;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.Components.ViewModels;

    /// <summary>
    /// Interaction logic for MechanicalComponentsGridView.
    /// </summary>
    [PhilosophySpecific(Philosophy.Foreign)]
    public sealed partial class MechanicalComponentsGridView : ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid
    {
        /// <summary>
        /// Key under which this grid's layout is saved and loaded; changing it orphans layouts
        /// users already saved.
        /// </summary>
        private const string ViewName = "Components.MechanicalComponentGrid";

        private readonly IMessenger viewModelMessenger;
        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalComponentsGridView" /> class.
        /// </summary>
        /// <param name="layoutPersister">The layout persister.</param>
        /// <param name="gridExporter">The grid exporter.</param>
        /// <param name="viewModelMessenger">The <see cref="IMessenger" /> from viewmodel.</param>
        /// <param name="gridPrintPreview">The grid print preview.</param>
        public MechanicalComponentsGridView(
            IGridLayoutPersister layoutPersister,
            IGridExporter gridExporter,
            IMessenger viewModelMessenger,
            IGridPrintPreview gridPrintPreview)
        {
            // The messenger is not checked, so a null messenger fails at Register below with a
            // NullReferenceException, not an ArgumentNullException.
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

            this.layoutPersister = layoutPersister;
            this.viewModelMessenger = viewModelMessenger;
            // The handler runs each time the component reorder dialog closes; messages without
            // parameters are ignored inside it.
            this.viewModelMessenger.Register<ModalDialogClosedMessage<ComponentReorderViewModel>>(this, this.ResetSorting);
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;

            // Here fields are assigned before InitializeComponent; LoadLayout still has to follow
            // it because it reads the MechanicalComponentsGrid field.
            this.InitializeComponent();
            this.LoadLayout();
        }

        /// <summary>
        /// Reset all the sortOrder and sortIndex of The MechanicalComponentsGridView to default value ... except the Order (reset).
        /// OrderDisplayControlPoints ... had to be done after layout has been saved and reapplied
        /// because the layout changes were overwritten by existing layout settings:
        /// CanRemoveColumnFromSort="False" ShowInColumnChooser="False"
        /// </summary>
        /// <param name="message">The message.</param>
        private void ResetSorting(ModalDialogClosedMessage<ComponentReorderViewModel> message)
        {
            // A closed dialog without parameters leaves the current sorting untouched.
            if (message?.Parameters == null)
            {
                return;
            }

            // Every sorted column is cleared first, then OrderColumn is made the only sort,
            // ascending at index 0. Clearing first keeps a user sort from ranking above the order
            // column.
            foreach (GridColumn c in this.MechanicalComponentsGrid.Columns)
            {
                if (c.SortOrder != ColumnSortOrder.None)
                {
                    c.SortOrder = ColumnSortOrder.None;
                    c.SortIndex = -1;
                }

                // Matched by the column's x:Name in XAML; renaming the column there silently stops
                // the reset.
                if (c.Name == "OrderColumn")
                {
                    c.SortOrder = ColumnSortOrder.Ascending;
                    c.SortIndex = 0;
                }
            }
        }

        /// <summary>
        /// Saves the user layout.
        /// </summary>
        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.MechanicalComponentsGrid, ViewName);
        }

        /// <summary>
        /// Loads an user layout on demand.
        /// </summary>
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.MechanicalComponentsGrid, ViewName);
        }

        /// <summary>
        /// Exports the Mechanical components to XLS.
        /// </summary>
        public void ExportToXls()
        {
            this.gridExporter.ExportGeneric(this.MechanicalComponentsGrid, ExportStrings.MechanicalComponentExportFileName);
        }

        /// <summary>
        /// Shows the print preview.
        /// </summary>
        public void ShowPrintPreview()
        {
            this.gridPrintPreview.ShowPrintPreview(this.MechanicalComponentsGrid, Window.GetWindow(this.Parent));
        }
    }
}
