/*
 * Backs the FocusPro tabbed mass-edit view, whose two item grids keep their column layout through
 * an injected persister. The constructor builds the XAML, stores the persister and restores both
 * layouts in that order, since LoadLayout needs both the grids and the persister. SaveLayout
 * writes each grid under the same name LoadLayout reads, and SelectedIndex passes tab selection
 * through to the TabControl.
 */
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Media.Views;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.Views.FocusPro
{
    /// <summary>
    ///     Interaction logic for MediaMassEditView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class MediaMassEditView : UserControl, IViewWithTabs, ICanSaveMyLayout
    {
        private readonly IGridLayoutPersister layoutPersister;
        /// <summary>
        /// These names begin with Media.MassEdit, while the Focus and Standard mass-edit views use
        /// Media.MediaMassEdit, so this view's saved layouts are stored under names of its own.
        /// </summary>
        private const string GrdItemsToEditLeft = "Media.MassEdit.GrdItemsToEdit";
        private const string GrdItemsNotToEditRight = "Media.MassEdit.GrdItemsNotToEdit";

        #region

        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.GrdItemsToEdit, MediaMassEditView.GrdItemsToEditLeft);
            this.layoutPersister.SaveLayout(this.GrdItemsNotToEdit, MediaMassEditView.GrdItemsNotToEditRight);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.GrdItemsToEdit, MediaMassEditView.GrdItemsToEditLeft);
            this.layoutPersister.LoadLayout(this.GrdItemsNotToEdit, MediaMassEditView.GrdItemsNotToEditRight);
        }

        public MediaMassEditView(IGridLayoutPersister layoutPersister)
        {
            // If this call were moved after LoadLayout, the grids would not yet exist when the
            // persister receives them.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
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
                // Writes go straight to the TabControl and are not stored here; -1 clears the
                // selection.
                this.TabControl.SelectedIndex = value;
            }
        }
        #endregion
    }
}
