using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.Views.Standard
{
    /// <summary>
    /// Interaction logic for DuplicateComponentsDetailView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard)]
    public sealed partial class DuplicateComponentsDetailView : ICanSaveMyLayout
    {
        #region layout keys

        /// <summary>
        /// These keys identify the stored grid layouts. Renaming one leaves layouts saved under the
        /// old key unread. They also differ from the Focus view's keys, so the two views keep
        /// separate layouts.
        /// </summary>
        private const string GrdItemsToEditLeftName = "Components.DuplicateComponents.GrdItemsToEdit";
        private const string GrdItemsNotToEditRightName = "Components.DuplicateComponents.GrdItemsNotToEdit";

        #endregion layout keys

        #region fields

        /// <summary>
        /// the layout persister used to save and load the grid layouts
        /// </summary>
        private readonly IGridLayoutPersister layoutPersister;

        #endregion fields

        #region constructor

        /// <summary>
        /// initializes a new instance of the <see cref="DuplicateComponentsDetailView"/> class
        /// </summary>
        /// <param name="layoutPersister">the layout persister to use</param>
        public DuplicateComponentsDetailView(IGridLayoutPersister layoutPersister)
        {
            InitializeComponent();

            this.layoutPersister = layoutPersister;

            // This runs after InitializeComponent, which creates the grids, and after the
            // persister is assigned; called earlier, it would find neither in place.
            LoadLayout();
        }

        #endregion constructor

        #region ICanSaveMyLayout implementation

        /// <summary>
        /// Saves the layout of this view.
        /// </summary>
        public void SaveLayout()
        {
            // Each grid must be saved under the same key that LoadLayout reads it from, or the
            // saved layout is never restored.
            layoutPersister.SaveLayout(GrdItemsToEdit, GrdItemsToEditLeftName);
            layoutPersister.SaveLayout(GrdItemsNotToEdit, GrdItemsNotToEditRightName);
        }

        /// <summary>
        /// Loads the layout for this view.
        /// </summary>
        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdItemsToEdit, GrdItemsToEditLeftName);
            layoutPersister.LoadLayout(GrdItemsNotToEdit, GrdItemsNotToEditRightName);
        }

        #endregion ICanSaveMyLayout implementation
    }
}
