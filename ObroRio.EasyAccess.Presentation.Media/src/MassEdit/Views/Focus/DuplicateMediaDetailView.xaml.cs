/*
 * Keeps the column layout of the two item grids of a duplicate-media detail view, each under a
 * fixed name, through an injected grid layout persister. The constructor builds the XAML and then
 * restores both layouts at once; SaveLayout stores them under the same names, so a later
 * LoadLayout reads back what was saved.
 */
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.Views.Focus
{
    /// <summary>
    ///     Interaction logic for DuplicateMediaDetailView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Focus)]
    public sealed partial class DuplicateMediaDetailView : UserControl, ICanSaveMyLayout
    {
        /// <summary>
        /// Set once in the constructor; SaveLayout and LoadLayout both call it without checking it
        /// first.
        /// </summary>
        private readonly IGridLayoutPersister layoutPersister;

        /// <summary>
        /// The Focus, FocusPro and Standard duplicate-media views all pass these same two names to
        /// the persister.
        /// </summary>
        private const string GrdItemsToEditLeftName = "Media.DuplicateMedia.GrdItemsToEdit";
        private const string GrdItemsNotToEditRightName = "Media.DuplicateMedia.GrdItemsNotToEdit";

        #region

        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.GrdItemsToEdit, DuplicateMediaDetailView.GrdItemsToEditLeftName);
            this.layoutPersister.SaveLayout(this.GrdItemsNotToEdit, DuplicateMediaDetailView.GrdItemsNotToEditRightName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.GrdItemsToEdit, DuplicateMediaDetailView.GrdItemsToEditLeftName);
            this.layoutPersister.LoadLayout(this.GrdItemsNotToEdit, DuplicateMediaDetailView.GrdItemsNotToEditRightName);
        }

        public DuplicateMediaDetailView(IGridLayoutPersister layoutPersister)
        {
            // InitializeComponent has to run first because it creates GrdItemsToEdit and
            // GrdItemsNotToEdit, which LoadLayout passes to the persister.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.LoadLayout();
        }

        #endregion
    }
}
