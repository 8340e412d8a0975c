namespace ObroRio.EasyAccess.Presentation.People.Views.StandardAndFocus
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using DevExpress.Xpf.Grid;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;

    /// <summary>
    ///     The standard/focus people grid view.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public sealed partial class PeopleGridView : ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid
    {
        /// <summary>
        /// Both grids are saved and restored under these keys, so renaming either one abandons the
        /// layout already stored for it. The foreign view of people uses the same two keys, so both
        /// philosophies share one stored layout.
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
        /// <param name="layoutPersister">
        ///     The grid layout Persister.
        /// </param>
        /// <param name="gridExporter">
        ///     The grid Exporter.
        /// </param>
        /// <param name="gridPrintPreview">
        ///     The grid Print Preview.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     Thrown when the layoutPersister is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     Thrown when the gridExporter is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     Thrown when the gridPrintPreview is <c>null</c>.
        /// </exception>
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

            // InitializeComponent must run before LoadLayout, because PeopleGrid and MediaGrid
            // stay null until the XAML has built them.
            this.InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;
            // The stored column layout is applied during construction, before the view is shown.
            // Any later change to the grids' columns would replace it.
            this.LoadLayout();
        }

        /// <summary>
        /// Export XLS extract.
        /// </summary>
        public void ExportToXls()
        {
            // Only PeopleGrid is exported, and the same holds for print preview. MediaGrid is
            // never included in either output.
            this.gridExporter.ExportToXls(this.PeopleGrid);
        }

        /// <summary>
        /// Save the column information for the grid records grid.
        /// </summary>
        public void SaveLayout()
        {
            // PeopleGrid is saved before MediaGrid, and LoadLayout restores them in that same
            // order. Each grid is handled under its own key.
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
            // The owner window is found from Parent rather than from this view, so the result
            // depends on where the view is hosted.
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
            // Only the cell whose editor was most recently hidden is kept, so each new hidden
            // editor overwrites the last one. Both fields stay null until the first editor closes.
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
