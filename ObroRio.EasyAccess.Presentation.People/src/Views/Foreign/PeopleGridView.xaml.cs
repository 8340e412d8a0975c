namespace ObroRio.EasyAccess.Presentation.People.Views.Foreign
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using DevExpress.Xpf.Grid;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;

    /// <summary>
    ///     The foreign people grid view.
    /// </summary>
    [PhilosophySpecific(Philosophy.Foreign)]
    public sealed partial class PeopleGridView : ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid
    {
        /// <summary>
        /// These keys match the ones in the standard/focus view. Changing them here alone would
        /// stop the two philosophies from sharing one stored layout.
        /// </summary>
        private const string ViewName = "People.PeopleGrid";
        private const string MediaGridName = "People.PeopleGrid.MediaGrid";

        private readonly IGridLayoutPersister layoutPersister;

        private readonly IGridExporter gridExporter;

        private readonly IGridPrintPreview gridPrintPreview;

        private object currentRow;

        private object currentCol;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PeopleGridView"/> class.
        /// </summary>
        /// <param name="layoutPersister">The grid layout persister.</param>
        /// <param name="gridExporter">The grid exporter.</param>
        /// <param name="gridPrintPreview">The grid print preview.</param>
        /// <exception cref="ArgumentNullException">Thrown when the layoutPersister is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown when the gridExporter is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown when the gridPrintPreview is <c>null</c>.</exception>
        public PeopleGridView(IGridLayoutPersister layoutPersister, IGridExporter gridExporter, IGridPrintPreview gridPrintPreview)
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

            // InitializeComponent has to come before LoadLayout, because both named grids exist
            // only after the XAML has been loaded.
            this.InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            // The saved layout is applied while the view is being constructed. It depends on the
            // three null checks above having passed, so a missing dependency throws before any
            // grid exists.
            this.LoadLayout();
        }

        /// <summary>
        /// Export XLS extract.
        /// </summary>
        public void ExportToXls()
        {
            this.gridExporter.ExportToXls(this.PeopleGrid);
        }

        /// <summary>
        /// Save the column information for the grid records grid.
        /// </summary>
        public void SaveLayout()
        {
            // People are saved first, then media, and LoadLayout uses the same order. Each grid
            // has its own key so that neither layout overwrites the other.
            this.layoutPersister.SaveLayout(this.PeopleGrid, ViewName);
            this.layoutPersister.SaveLayout(this.MediaGrid, MediaGridName);
        }

        /// <summary>
        /// Load the column information for the grid records grid.
        /// </summary>
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.PeopleGrid, ViewName);
            this.layoutPersister.LoadLayout(this.MediaGrid, MediaGridName);
        }

        /// <summary>
        /// Show print preview.
        /// </summary>
        public void ShowPrintPreview()
        {
            // Print preview covers PeopleGrid only. Its owner window is looked up from Parent,
            // which makes it depend on the hosting container.
            this.gridPrintPreview.ShowPrintPreview(this.PeopleGrid, Window.GetWindow(this.Parent));
        }

        /// <summary>
        /// Remembers the row and column of the cell whose editor has been hidden.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The editor event arguments.
        /// </param>
        private void GridOnHiddenEditor(object sender, EditorEventArgs e)
        {
            // Only the most recently hidden editor's row and column are kept. Until an editor
            // closes, both fields stay null.
            this.currentRow = e.Row;
            this.currentCol = e.Column;
        }

        /// <summary>
        /// Posts the active editor's value as soon as a cell value is changing.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The event data.
        /// </param>
        /// <summary>
        /// Named by the view's XAML; moving to another column needs nothing beyond the grid's own
        /// handling.
        /// </summary>
        private void GridOnFocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
        {
        }

        /// <summary>
        /// Named by the view's XAML; every cell the grid allows may open its editor.
        /// </summary>
        private void GridOnShowingEditor(object sender, ShowingEditorEventArgs e)
        {
        }

        private void View_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            (sender as TableView)?.PostEditor();
        }
    }
}
