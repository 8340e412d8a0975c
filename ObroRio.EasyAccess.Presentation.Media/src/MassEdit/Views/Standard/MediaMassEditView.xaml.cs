/*
 * Backs the Standard tabbed mass-edit view, which has six grids in three left/right pairs: items
 * to edit and not to edit, authorized components and those available to authorize, denied
 * components and those available to deny. Each grid keeps its column layout through the injected
 * persister under its own fixed name. The constructor builds the XAML, stores the persister and
 * restores all six layouts in that order, and SelectedIndex passes tab selection through to the
 * TabControl.
 */
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Media.Views;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.Views.Standard
{
    /// <summary>
    ///     Interaction logic for MediaMassEditView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard)]
    public sealed partial class MediaMassEditView : UserControl, IViewWithTabs, ICanSaveMyLayout
    {
        private readonly IGridLayoutPersister layoutPersister;
        private const string GrdItemsToEditLeftName = "Media.MediaMassEdit.GrdItemsToEdit";
        /// <summary>
        /// Unlike the other mass-edit views, this grid field and its name have no Grd prefix, so
        /// the Focus view's Media.MediaMassEdit.GrdItemsNotToEdit entry is separate from this one.
        /// </summary>
        private const string ItemsNotToEditRightName = "Media.MediaMassEdit.ItemsNotToEdit";
        /// <summary>
        /// The four component grids below exist only in the Standard mass-edit view; each pair is a
        /// left list of chosen components and a right list of those still available.
        /// </summary>
        private const string GrdAuthorizedComponentsLeftName = "Media.MediaMassEdit.GrdAuthorizedComponents";
        private const string GrdAvailableToAuthorizeComponentsRightName = "Media.MediaMassEdit.GrdAvailableToAuthorizeComponents";
        private const string GrdDeniedComponentsLeftName = "Media.MediaMassEdit.GrdDeniedComponents";
        private const string GrdAvailableToDenyComponentsRightName = "Media.MediaMassEdit.GrdAvailableToDenyComponents";

        #region

        public void SaveLayout()
        {
            // Each grid is saved under its own name, so the order of these six calls does not
            // matter, but each name must match the one LoadLayout uses for the same grid, or a
            // saved layout would be restored onto the wrong grid or not at all.
            this.layoutPersister.SaveLayout(this.GrdItemsToEdit, MediaMassEditView.GrdItemsToEditLeftName);
            this.layoutPersister.SaveLayout(this.ItemsNotToEdit, MediaMassEditView.ItemsNotToEditRightName);
            this.layoutPersister.SaveLayout(this.GrdAuthorizedComponents, MediaMassEditView.GrdAuthorizedComponentsLeftName);
            this.layoutPersister.SaveLayout(this.GrdAvailableToAuthorizeComponents, MediaMassEditView.GrdAvailableToAuthorizeComponentsRightName);
            this.layoutPersister.SaveLayout(this.GrdDeniedComponents, MediaMassEditView.GrdDeniedComponentsLeftName);
            this.layoutPersister.SaveLayout(this.GrdAvailableToDenyComponents, MediaMassEditView.GrdAvailableToDenyComponentsRightName);
        }

        public void LoadLayout()
        {
            // Reads the six names in the same pairing SaveLayout writes them, so a grid gets back
            // the layout it saved.
            this.layoutPersister.LoadLayout(this.GrdItemsToEdit, MediaMassEditView.GrdItemsToEditLeftName);
            this.layoutPersister.LoadLayout(this.ItemsNotToEdit, MediaMassEditView.ItemsNotToEditRightName);
            this.layoutPersister.LoadLayout(this.GrdAuthorizedComponents, MediaMassEditView.GrdAuthorizedComponentsLeftName);
            this.layoutPersister.LoadLayout(this.GrdAvailableToAuthorizeComponents, MediaMassEditView.GrdAvailableToAuthorizeComponentsRightName);
            this.layoutPersister.LoadLayout(this.GrdDeniedComponents, MediaMassEditView.GrdDeniedComponentsLeftName);
            this.layoutPersister.LoadLayout(this.GrdAvailableToDenyComponents, MediaMassEditView.GrdAvailableToDenyComponentsRightName);
        }

        public MediaMassEditView(IGridLayoutPersister layoutPersister)
        {
            // Must run before LoadLayout because it creates all six grids and the TabControl.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            // Runs only after the persister is stored on the line above, because every load call
            // goes through it.
            this.LoadLayout();
        }

        #endregion

        #region SelectedIndex (property) -------------------------------------
        /// <summary>
        /// Wrapper for the SelectedIndex of the TabControl
        /// </summary>
        public int SelectedIndex
        {
            get { return this.TabControl.SelectedIndex; }
            set
            {
                // Forwarded unchanged and not stored here; -1 leaves no tab selected.
                this.TabControl.SelectedIndex = value;
            }
        }
        #endregion
    }
}
