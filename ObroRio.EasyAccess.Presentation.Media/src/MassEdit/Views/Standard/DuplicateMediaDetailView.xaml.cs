/*
 * Keeps the column layout of the Standard duplicate-media view's two item grids through an
 * injected persister, each grid under a fixed name. Building the view restores both layouts, and
 * SaveLayout stores them under the same names for the next LoadLayout.
 */
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.Views.Standard
{
    /// <summary>
    ///     Interaction logic for DuplicateMediaDetailView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard)]
    public sealed partial class DuplicateMediaDetailView : UserControl, ICanSaveMyLayout
    {
        /// <summary>
        /// Both layout methods call this directly, so it is assigned before the constructor calls
        /// LoadLayout.
        /// </summary>
        private readonly IGridLayoutPersister layoutPersister;

        /// <summary>
        /// Identical to the names used by the Focus and FocusPro duplicate-media views.
        /// </summary>
        private const string GrdItemsToEditLeftName = "Media.DuplicateMedia.GrdItemsToEdit";
        private const string GrdItemsNotToEditRightName = "Media.DuplicateMedia.GrdItemsNotToEdit";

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
            // Creates the named grids that LoadLayout needs, so it must come first.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.LoadLayout();
        }

    }
}
