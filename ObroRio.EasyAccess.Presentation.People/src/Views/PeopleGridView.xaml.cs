/*
 * A grid view of people that also hosts a media grid. It keeps each grid's layout under its own
 * key, and offers Excel export and print preview of the people grid alone. The constructor rejects
 * null services, builds the XAML, stores the services and then restores the saved layouts, so a
 * layout written by SaveLayout comes back when the view is next created. Two editor handlers push
 * cell edits at once and remember the row and column of the last hidden editor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.CustomControls;

namespace ObroRio.EasyAccess.Presentation.People.Views
{
    /// <summary>
    /// Interaction logic for PeopleGridView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class PeopleGridView : UserControl, ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid
    {
        #region Constants and Fields

        /// <summary>
        /// These are layout keys, and SaveLayout and LoadLayout must use the same key for each grid
        /// or a saved layout is never found again.
        /// </summary>
        private const string ViewName = "People.PeopleGrid";
        private const string MediaGridName = "People.PeopleGrid.MediaGrid";

        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;
        private object currentRow;
        private object currentCol;
        #endregion

        #region Constructors and Destructors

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

            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;

            // Runs last because it needs both the grids built by InitializeComponent and the
            // persister assigned just above.
            this.LoadLayout();
        }

        #endregion

        #region Public Methods and Operators

        public void ExportToXls()
        {
            this.gridExporter.ExportToXls(this.PeopleGrid);
        }

        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.PeopleGrid, ViewName);
            this.layoutPersister.SaveLayout(this.MediaGrid, MediaGridName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.PeopleGrid, ViewName);
            this.layoutPersister.LoadLayout(this.MediaGrid, MediaGridName);
        }

        public void ShowPrintPreview()
        {
            // The preview is given the window that contains this control's parent.
            this.gridPrintPreview.ShowPrintPreview(this.PeopleGrid, Window.GetWindow(this.Parent));
        }
        #endregion

        /// <summary>
        /// Posts the editor value to the grid while the cell is still being edited. A sender that
        /// is not a TableView makes the cast yield null, and the call is skipped.
        /// </summary>
        private void View_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            ((sender as TableView))?.PostEditor();
        }

        private void GridOnHiddenEditor(object sender, EditorEventArgs e)
        {
            // Overwritten on every hidden editor, so only the most recent row and column are kept.
            currentRow = e.Row;
            currentCol = e.Column;
        }
    }
}
