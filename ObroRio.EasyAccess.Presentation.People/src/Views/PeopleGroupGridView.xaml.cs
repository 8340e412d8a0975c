/*
 * A grid view of person groups with two further grids, each of the three layouts saved and
 * restored under its own key. Print preview is limited to the groups grid. The constructor checks
 * both services for null, builds the XAML, stores the services and then loads the layouts, so the
 * saved arrangement returns whenever the view is created. Cell edits are posted immediately
 * instead of waiting for the editor to close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.CustomControls;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Presentation.People.Views
{
    /// <summary>
    /// Interaction logic for PeopleGroupGridView.xaml
    /// </summary>
    public sealed partial class PeopleGroupGridView : UserControl, ICanSaveMyLayout, ICanPrintPreviewGrid
    {

        #region Constants and Fields

        /// <summary>
        /// There is one key per grid, and a changed key no longer finds the layout saved under the
        /// old value.
        /// </summary>
        private const string ViewName = "People.PeopleGroupGrid";
        private const string PeopleGridName = "People.PeopleGroupGrid.PeopleGrid";
        private const string GrdMediaName = "People.PeopleGroupGrid.GrdMedia";

        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridPrintPreview gridPrintPreview;
        #endregion

        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.PeopleGroupsGrid, ViewName);
            this.layoutPersister.SaveLayout(this.PeopleGrid, PeopleGridName);
            this.layoutPersister.SaveLayout(this.GrdMedia, GrdMediaName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.PeopleGroupsGrid, ViewName);
            this.layoutPersister.LoadLayout(this.PeopleGrid, PeopleGridName);
            this.layoutPersister.LoadLayout(this.GrdMedia, GrdMediaName);
        }

        #region Constructors and Destructors

        public PeopleGroupGridView(IGridLayoutPersister layoutPersister, IGridPrintPreview gridPrintPreview)
        {
            if (layoutPersister == null)
            {
                throw new ArgumentNullException("layoutPersister");
            }

            if (gridPrintPreview == null)
            {
                throw new ArgumentNullException("gridPrintPreview");
            }

            InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.gridPrintPreview = gridPrintPreview;

            // Must follow the assignments above, since LoadLayout reads layoutPersister and the
            // grids created by InitializeComponent.
            this.LoadLayout();
        }
        #endregion

        public void ShowPrintPreview()
        {
            this.gridPrintPreview.ShowPrintPreview(this.PeopleGroupsGrid, Window.GetWindow(this.Parent));
        }

        /// <summary>
        /// A TableView sender posts its editor value at once, and any other sender is ignored
        /// through the null-conditional call.
        /// </summary>
        private void View_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            ((sender as TableView))?.PostEditor();
        }
    }
}
