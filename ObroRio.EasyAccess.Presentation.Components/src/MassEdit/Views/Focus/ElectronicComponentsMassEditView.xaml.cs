/*
 * Code-behind for the Focus mass-edit view that restores and stores the column layout of its ten
 * data grids through an injected IGridLayoutPersister. Each grid is paired with a fixed string
 * key. LoadLayout reads every grid's layout by that key when the view is built, and SaveLayout
 * writes every grid back under the same key whenever a caller asks through ICanSaveMyLayout. The
 * grids come in left/right pairs: items to edit versus items not to edit, then three pairs of
 * media lists.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.CustomControls;

namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.Views.Focus
{
    /// <summary>
    ///     Interaction logic for ElectronicComponentsMassEditView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Focus)]
    public sealed partial class ElectronicComponentsMassEditView : UserControl, ICanSaveMyLayout
    {
        /// <summary>
        /// One storage key per grid. Save and load must use the same key for a grid, so renaming a
        /// string leaves any layout stored under the old key unread. The prefix differs from the
        /// FocusPro view's keys, so grids with the same name in the two views keep separate
        /// layouts.
        /// </summary>
        private const string GrdItemsToEditLeftName = "Components.ElectronicComponentsMassEdit.GrdItemsToEdit";
        private const string GrdItemsNotToEditRightName = "Components.ElectronicComponentsMassEdit.GrdItemsNotToEdit";
        private const string GrdAssignedAllowedMediaLeftName = "Components.ElectronicComponentsMassEdit.GrdAssignedAllowedMedia";
        private const string GrdAvailableMediaToAllowRightName = "Components.ElectronicComponentsMassEdit.GrdAvailableMediaToAllow";
        private const string GrdMediaToDisallowLeftName = "Components.ElectronicComponentsMassEdit.GrdMediaToDisallow";
        private const string GrdAllowedMediaRightName = "Components.ElectronicComponentsMassEdit.GrdAllowedMedia";
        private const string GrdAssignedAssignDeniedMediaLeftName = "Components.ElectronicComponentsMassEdit.GrdAssignedAssignDeniedMedia";
        private const string GrdUnAssignedAssignDeniedMediaRightName = "Components.ElectronicComponentsMassEdit.GrdUnAssignedAssignDeniedMedia";
        private const string GrdUnAssignedUnassignDeniedMediaLeftName = "Components.ElectronicComponentsMassEdit.GrdUnAssignedUnassignDeniedMedia";
        private const string GrdAssignedUnassignDeniedMediaRightName = "Components.ElectronicComponentsMassEdit.GrdAssignedUnassignDeniedMedia";

        /// <summary>
        /// Set by the constructor and used by both layout methods. It is not null-checked, so a
        /// null value makes the constructor throw inside LoadLayout.
        /// </summary>
        private readonly IGridLayoutPersister layoutPersister;

        public ElectronicComponentsMassEditView(IGridLayoutPersister layoutPersister)
        {
            // Must run first, because the named grids passed to the persister are only assigned
            // once the XAML is loaded here.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;

            // Runs after the persister is stored, because LoadLayout reads that field. Saved
            // column settings are applied once, at construction.
            this.LoadLayout();
        }

        /// <summary>
        ///     Saves the layout concerning the visibility, the position, the size and the sorting of the table columns.
        /// </summary>
        public void SaveLayout()
        {
            // Uses the same grids and keys as LoadLayout. A grid added to the XAML needs its own
            // key constant and a line in both methods, or its layout is neither stored nor
            // restored.
            this.layoutPersister.SaveLayout(this.GrdItemsToEdit, GrdItemsToEditLeftName);
            this.layoutPersister.SaveLayout(this.GrdItemsNotToEdit, GrdItemsNotToEditRightName);
            this.layoutPersister.SaveLayout(this.GrdAssignedAllowedMedia, GrdAssignedAllowedMediaLeftName);
            this.layoutPersister.SaveLayout(this.GrdAvailableMediaToAllow, GrdAvailableMediaToAllowRightName);
            this.layoutPersister.SaveLayout(this.GrdMediaToDisallow, GrdMediaToDisallowLeftName);
            this.layoutPersister.SaveLayout(this.GrdAllowedMedia, GrdAllowedMediaRightName);
            this.layoutPersister.SaveLayout(this.GrdAssignedAssignDeniedMedia, GrdAssignedAssignDeniedMediaLeftName);
            this.layoutPersister.SaveLayout(this.GrdUnAssignedAssignDeniedMedia, GrdUnAssignedAssignDeniedMediaRightName);
            this.layoutPersister.SaveLayout(this.GrdUnAssignedUnassignDeniedMedia, GrdUnAssignedUnassignDeniedMediaLeftName);
            this.layoutPersister.SaveLayout(this.GrdAssignedUnassignDeniedMedia, GrdAssignedUnassignDeniedMediaRightName);
        }

        /// <summary>
        /// Loads the layout concerning the visibility, the position, the size and the sorting of the table columns.
        /// </summary>
        public void LoadLayout()
        {
            // Each grid is read back under the key it was saved with. What happens when nothing is
            // stored yet for a key is left to the persister.
            this.layoutPersister.LoadLayout(this.GrdItemsToEdit, GrdItemsToEditLeftName);
            this.layoutPersister.LoadLayout(this.GrdItemsNotToEdit, GrdItemsNotToEditRightName);
            this.layoutPersister.LoadLayout(this.GrdAssignedAllowedMedia, GrdAssignedAllowedMediaLeftName);
            this.layoutPersister.LoadLayout(this.GrdAvailableMediaToAllow, GrdAvailableMediaToAllowRightName);
            this.layoutPersister.LoadLayout(this.GrdMediaToDisallow, GrdMediaToDisallowLeftName);
            this.layoutPersister.LoadLayout(this.GrdAllowedMedia, GrdAllowedMediaRightName);
            this.layoutPersister.LoadLayout(this.GrdAssignedAssignDeniedMedia, GrdAssignedAssignDeniedMediaLeftName);
            this.layoutPersister.LoadLayout(this.GrdUnAssignedAssignDeniedMedia, GrdUnAssignedAssignDeniedMediaRightName);
            this.layoutPersister.LoadLayout(this.GrdUnAssignedUnassignDeniedMedia, GrdUnAssignedUnassignDeniedMediaLeftName);
            this.layoutPersister.LoadLayout(this.GrdAssignedUnassignDeniedMedia, GrdAssignedUnassignDeniedMediaRightName);
        }
    }
}
