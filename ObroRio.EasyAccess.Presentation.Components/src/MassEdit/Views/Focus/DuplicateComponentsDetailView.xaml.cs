using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.Views.Focus
{
    /// <summary>
    /// Interaction logic for DuplicateComponentsDetailView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Focus)]
    public sealed partial class DuplicateComponentsDetailView : ICanSaveMyLayout
    {
        #region layout keys

        /// <summary>
        /// The singular "DuplicateComponent" prefix keeps these layouts apart from the Standard
        /// view of the same class name, whose keys use "DuplicateComponents". Making the prefixes
        /// match would make both views read and overwrite the same saved layouts.
        /// </summary>
        private const string GrdItemsToEditName = "Components.DuplicateComponent.GrdItemsToEdit";
        private const string GrdItemsNotToEditName = "Components.DuplicateComponent.GrdItemsNotToEdit";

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

            // This must follow InitializeComponent and the persister assignment, since it uses
            // both the grids and the persister.
            LoadLayout();
        }

        #endregion constructor

        #region ICanSaveMyLayout implementation

        /// <summary>
        /// Saves the layout of this view.
        /// </summary>
        public void SaveLayout()
        {
            // Each grid's key here must match the one LoadLayout uses for it, or its saved layout
            // is not restored.
            layoutPersister.SaveLayout(GrdItemsToEdit, GrdItemsToEditName);
            layoutPersister.SaveLayout(GrdItemsNotToEdit, GrdItemsNotToEditName);
        }

        /// <summary>
        /// Loads the layout for this view.
        /// </summary>
        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdItemsToEdit, GrdItemsToEditName);
            layoutPersister.LoadLayout(GrdItemsNotToEdit, GrdItemsNotToEditName);
        }

        #endregion ICanSaveMyLayout implementation
    }
}
