/*
 * Keeps the column layout of the FocusPro duplicate-media view's two item grids through an
 * injected persister, each grid under a fixed name. The constructor restores both layouts right
 * after the XAML is built, and SaveLayout writes them back under the same names for the next
 * LoadLayout.
 */
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.Views.FocusPro
{
    /// <summary>
    ///     Interaction logic for DuplicateMediaDetailView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class DuplicateMediaDetailView : UserControl, ICanSaveMyLayout
    {
        /// <summary>
        /// Used by both layout methods, so it must be set before either runs; the constructor does
        /// this before calling LoadLayout.
        /// </summary>
        private readonly IGridLayoutPersister layoutPersister;

        /// <summary>
        /// The Focus and Standard duplicate-media views pass these same names, so all three read
        /// and write the same persister entries.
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
            // Runs before LoadLayout because it creates the grid fields that LoadLayout hands to
            // the persister.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.LoadLayout();
        }

        #endregion
    }
}
