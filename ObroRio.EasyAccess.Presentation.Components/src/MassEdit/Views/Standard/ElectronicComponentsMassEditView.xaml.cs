/*
 * Saves and restores the layouts of the six grids of the standard-philosophy electronic components
 * mass edit view through an injected grid layout persister. Each grid is paired with a fixed
 * string key. The constructor builds the XAML content, keeps the persister and at once restores
 * all six layouts, and SaveLayout writes them back under the same keys. This class never calls
 * SaveLayout itself; it runs when outside code invokes it.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.Views.Standard
{
    /// <summary>
    /// Interaction logic for ElectronicComponentsMassEditView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard)]
    public sealed partial class ElectronicComponentsMassEditView : ICanSaveMyLayout
    {
        #region layout keys

        /// <summary>
        /// Each key names the stored layout of one grid and is passed to both SaveLayout and
        /// LoadLayout, so renaming a key changes which stored layout that grid reads.
        /// </summary>
        private const string GrdItemsToEditLeftName = "Components.ElectronicComponentsMassEdit.GrdItemsToEdit";
        private const string GrdItemsNotToEditRightName = "Components.ElectronicComponentsMassEdit.GrdItemsNotToEdit";
        private const string GrdAssignedAssignDeniedMediaLeftName = "Components.ElectronicComponentsMassEdit.GrdAssignedAssignDeniedMedia";
        private const string GrdUnAssignedAssignDeniedMediaRightName = "Components.ElectronicComponentsMassEdit.GrdUnAssignedAssignDeniedMedia";
        private const string GrdUnAssignedUnassignDeniedMediaLeftName = "Components.ElectronicComponentsMassEdit.GrdUnAssignedUnassignDeniedMedia";
        private const string GrdAssignedUnassignDeniedMediaRightName = "Components.ElectronicComponentsMassEdit.GrdAssignedUnassignDeniedMedia";

        #endregion layout keys

        #region fields

        /// <summary>
        /// the layout persister used to save and load the grid layouts
        /// </summary>
        private readonly IGridLayoutPersister layoutPersister;

        #endregion fields

        #region constructor

        /// <summary>
        /// initializes a new instance of the <see cref="ElectronicComponentsMassEditView"/> class
        /// </summary>
        /// <param name="layoutPersister">the layout persister to use</param>
        public ElectronicComponentsMassEditView(IGridLayoutPersister layoutPersister)
        {
            // Must run first, because it creates the XAML grids that LoadLayout passes to the
            // persister.
            InitializeComponent();

            this.layoutPersister = layoutPersister;

            // Runs after the persister is assigned, since LoadLayout dereferences that field.
            LoadLayout();
        }

        #endregion constructor

        #region ICanSaveMyLayout implementation

        /// <summary>
        /// Saves the layout of this view.
        /// </summary>
        public void SaveLayout()
        {
            // Every grid is saved under the same key that LoadLayout reads for it, so a layout
            // saved here is restored to that same grid.
            layoutPersister.SaveLayout(GrdItemsToEdit, GrdItemsToEditLeftName);
            layoutPersister.SaveLayout(GrdItemsNotToEdit, GrdItemsNotToEditRightName);
            layoutPersister.SaveLayout(GrdAssignedAssignDeniedMedia, GrdAssignedAssignDeniedMediaLeftName);
            layoutPersister.SaveLayout(GrdUnAssignedAssignDeniedMedia, GrdUnAssignedAssignDeniedMediaRightName);
            layoutPersister.SaveLayout(GrdUnAssignedUnassignDeniedMedia, GrdUnAssignedUnassignDeniedMediaLeftName);
            layoutPersister.SaveLayout(GrdAssignedUnassignDeniedMedia, GrdAssignedUnassignDeniedMediaRightName);
        }

        /// <summary>
        /// Loads the layout for this view.
        /// </summary>
        public void LoadLayout()
        {
            // Loads in the same grid order that SaveLayout uses.
            layoutPersister.LoadLayout(GrdItemsToEdit, GrdItemsToEditLeftName);
            layoutPersister.LoadLayout(GrdItemsNotToEdit, GrdItemsNotToEditRightName);
            layoutPersister.LoadLayout(GrdAssignedAssignDeniedMedia, GrdAssignedAssignDeniedMediaLeftName);
            layoutPersister.LoadLayout(GrdUnAssignedAssignDeniedMedia, GrdUnAssignedAssignDeniedMediaRightName);
            layoutPersister.LoadLayout(GrdUnAssignedUnassignDeniedMedia, GrdUnAssignedUnassignDeniedMediaLeftName);
            layoutPersister.LoadLayout(GrdAssignedUnassignDeniedMedia, GrdAssignedUnassignDeniedMediaRightName);
        }
        #endregion ICanSaveMyLayout implementation
    }
}
