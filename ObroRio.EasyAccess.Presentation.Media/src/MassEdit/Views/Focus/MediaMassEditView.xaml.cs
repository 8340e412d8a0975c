/*
 * Backs a tabbed mass-edit view whose two item grids keep their column layout through an injected
 * persister, each under its own fixed name. Construction builds the XAML, stores the persister and
 * then restores both layouts, so the grids and the persister exist before LoadLayout uses them.
 * SelectedIndex lets callers read or switch the current tab without reaching the TabControl
 * itself.
 */
using ObroRio.EasyAccess.Presentation.Media.Views;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.Views.Focus
{
    using System.Windows.Controls;

    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Common.Core.Philosophy;

    /// <summary>
    /// Interaction logic for MediaMassEditView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Focus)]
    public sealed partial class MediaMassEditView : UserControl, IViewWithTabs, ICanSaveMyLayout
    {
        private readonly IGridLayoutPersister layoutPersister;
        private const string GrdItemsToEditLeftName = "Media.MediaMassEdit.GrdItemsToEdit";
        /// <summary>
        /// The Standard mass-edit view shares the first name but not this one: it uses
        /// ItemsNotToEdit, without the Grd prefix.
        /// </summary>
        private const string GrdItemsNotToEditRightName = "Media.MediaMassEdit.GrdItemsNotToEdit";

        #region

        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.GrdItemsToEdit, MediaMassEditView.GrdItemsToEditLeftName);
            this.layoutPersister.SaveLayout(this.GrdItemsNotToEdit, MediaMassEditView.GrdItemsNotToEditRightName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.GrdItemsToEdit, MediaMassEditView.GrdItemsToEditLeftName);
            this.layoutPersister.LoadLayout(this.GrdItemsNotToEdit, MediaMassEditView.GrdItemsNotToEditRightName);
        }

        public MediaMassEditView(IGridLayoutPersister layoutPersister)
        {
            this.InitializeComponent();
            // The persister has to be stored before LoadLayout runs on the next line, because
            // LoadLayout calls it.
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
                // The value passes straight to the TabControl and nothing is kept here, so a read
                // always shows the tab currently open; -1 means no tab is selected.
                this.TabControl.SelectedIndex = value;
            }
        }
        #endregion
    }
}
