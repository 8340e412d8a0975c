/*
 * Code-behind for the FocusPro mass-edit view that restores and stores the column layout of ten
 * data grids through an injected IGridLayoutPersister. Each grid has its own constant key.
 * LoadLayout applies the stored layouts once the constructor has built the XAML, and SaveLayout
 * writes them back under the same keys whenever an ICanSaveMyLayout caller asks. The grids form
 * left/right pairs: items to edit versus items not to edit, two pairs for door groups and two for
 * denied media.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.Views.FocusPro
{
    /// <summary>
    ///     Interaction logic for ElectronicComponentsMassEditView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class ElectronicComponentsMassEditView : UserControl, ICanSaveMyLayout
    {
        /// <summary>
        /// Keys use the "Components.MassEdit." prefix, unlike the Focus view's
        /// "Components.ElectronicComponentsMassEdit." keys, so the two views never share stored
        /// layouts even for same-named grids.
        /// </summary>
        private const string GrdItemsToEditLeft = "Components.MassEdit.GrdItemsToEdit";
        private const string GrdItemsNotToEditRight = "Components.MassEdit.GrdItemsNotToEdit";

        /// <summary>
        /// Door-group and denied-media keys come in assign/unassign pairs. Each one must stay
        /// identical between saving and loading, or the stored layout for that grid is no longer
        /// found.
        /// </summary>
        private const string GrdAssignedAssignDoorGroupLeft = "Components.MassEdit.GrdAssignedAssignDoorGroup";
        private const string GrdUnAssignedAssignDoorGroupRight = "Components.MassEdit.GrdUnAssignedAssignDoorGroup";
        private const string GrdUnAssignedUnassignDoorGroupLeft = "Components.MassEdit.GrdUnAssignedUnassignDoorGroup";
        private const string GrdAssignedUnassignDoorGroupRight = "Components.MassEdit.GrdAssignedUnassignDoorGroup";
        private const string GrdAssignedAssignDeniedMediaLeft = "Components.MassEdit.GrdAssignedAssignDeniedMedia";
        private const string GrdUnAssignedAssignDeniedMediaRight = "Components.MassEdit.GrdUnAssignedAssignDeniedMedia";
        private const string GrdUnAssignedUnassignDeniedMediaLeft = "Components.MassEdit.GrdUnAssignedUnassignDeniedMedia";
        private const string GrdAssignedUnassignDeniedMediaRight = "Components.MassEdit.GrdAssignedUnassignDeniedMedia";

        /// <summary>
        /// Assigned only in the constructor. A null value makes the constructor throw when it calls
        /// LoadLayout.
        /// </summary>
        private readonly IGridLayoutPersister layoutPersister;

        /// <summary>
        ///     Saves the layout concerning the visibility, the position, the size and the sorting of the table columns.
        /// </summary>
        public void SaveLayout()
        {
            // Mirrors LoadLayout grid for grid. Adding a grid to the XAML needs a new key and a
            // line in both methods.
            this.layoutPersister.SaveLayout(this.GrdItemsToEdit, GrdItemsToEditLeft);
            this.layoutPersister.SaveLayout(this.GrdItemsNotToEdit, GrdItemsNotToEditRight);

            // Door-group grids, saved in the same left/right order in which they are loaded.
            this.layoutPersister.SaveLayout(this.GrdAssignedAssignDoorGroup, GrdAssignedAssignDoorGroupLeft);
            this.layoutPersister.SaveLayout(this.GrdUnAssignedAssignDoorGroup, GrdUnAssignedAssignDoorGroupRight);
            this.layoutPersister.SaveLayout(this.GrdUnAssignedUnassignDoorGroup, GrdUnAssignedUnassignDoorGroupLeft);
            this.layoutPersister.SaveLayout(this.GrdAssignedUnassignDoorGroup, GrdAssignedUnassignDoorGroupRight);

            this.layoutPersister.SaveLayout(this.GrdAssignedAssignDeniedMedia, GrdAssignedAssignDeniedMediaLeft);
            this.layoutPersister.SaveLayout(this.GrdUnAssignedAssignDeniedMedia, GrdUnAssignedAssignDeniedMediaRight);
            this.layoutPersister.SaveLayout(this.GrdUnAssignedUnassignDeniedMedia, GrdUnAssignedUnassignDeniedMediaLeft);
            this.layoutPersister.SaveLayout(this.GrdAssignedUnassignDeniedMedia, GrdAssignedUnassignDeniedMediaRight);
        }

        /// <summary>
        /// Loads the layout concerning the visibility, the position, the size and the sorting of the table columns.
        /// </summary>
        public void LoadLayout()
        {
            // Grids are read back under the exact keys SaveLayout used.
            this.layoutPersister.LoadLayout(this.GrdItemsToEdit, GrdItemsToEditLeft);
            this.layoutPersister.LoadLayout(this.GrdItemsNotToEdit, GrdItemsNotToEditRight);

            this.layoutPersister.LoadLayout(this.GrdAssignedAssignDoorGroup, GrdAssignedAssignDoorGroupLeft);
            this.layoutPersister.LoadLayout(this.GrdUnAssignedAssignDoorGroup, GrdUnAssignedAssignDoorGroupRight);
            this.layoutPersister.LoadLayout(this.GrdUnAssignedUnassignDoorGroup, GrdUnAssignedUnassignDoorGroupLeft);
            this.layoutPersister.LoadLayout(this.GrdAssignedUnassignDoorGroup, GrdAssignedUnassignDoorGroupRight);

            this.layoutPersister.LoadLayout(this.GrdAssignedAssignDeniedMedia, GrdAssignedAssignDeniedMediaLeft);
            this.layoutPersister.LoadLayout(this.GrdUnAssignedAssignDeniedMedia, GrdUnAssignedAssignDeniedMediaRight);
            this.layoutPersister.LoadLayout(this.GrdUnAssignedUnassignDeniedMedia, GrdUnAssignedUnassignDeniedMediaLeft);
            this.layoutPersister.LoadLayout(this.GrdAssignedUnassignDeniedMedia, GrdAssignedUnassignDeniedMediaRight);
        }

        public ElectronicComponentsMassEditView(IGridLayoutPersister layoutPersister)
        {
            // Must come first, because the grid fields used by LoadLayout are only set once the
            // XAML is loaded.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;

            // Called only after the persister field is set, since LoadLayout depends on it.
            this.LoadLayout();
        }

    }
}
