using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.Views
{
	/// <summary>
	/// Interaction logic for AssignComponentView.xaml. 
	/// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class AssignComponentView : ICanSaveMyLayout
    {
        /// <summary>
        /// Each grid has its own key. If two grids shared a key, each would overwrite the other's
        /// layout.
        /// </summary>
        private const string GrdItemsToAssignName = "FreepassWizard.AssignComponent.GrdItemsToAssign";
        private const string GrdItemsToUnassignName = "FreepassWizard.AssignComponent.GrdItemsToUnassign";

        private readonly IGridLayoutPersister layoutPersister;
        
		/// <summary>
		/// Initializes a new instance of the <see cref="AssignComponentView"/> class.
		/// </summary>
		/// <param name="layoutPersister">The layout persister.</param>
		public AssignComponentView(IGridLayoutPersister layoutPersister)
		{
			// InitializeComponent creates the grids, so it must run before the layout is loaded.
			InitializeComponent();
            this.layoutPersister = layoutPersister;
            LoadLayout();
		}
		/// <summary>
		/// Saves the layout.
		/// </summary>
        public void SaveLayout()
        {
            // The grids and keys must be paired the same way here as in LoadLayout.
            layoutPersister.SaveLayout(GrdItemsToAssign, GrdItemsToAssignName);
            layoutPersister.SaveLayout(GrdItemsToUnassign, GrdItemsToUnassignName);
        }

		/// <summary>
		/// Loads the layout.
		/// </summary>
        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdItemsToAssign, GrdItemsToAssignName);
            layoutPersister.LoadLayout(GrdItemsToUnassign, GrdItemsToUnassignName);
        }
    }
}
