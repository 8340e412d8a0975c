/*
 * Code-behind for the select component time profile step view that keeps the layouts of its two
 * grids, the available time profiles and the entry point electronic components, through an
 * injected IGridLayoutPersister. Layouts are loaded in the constructor and saved when a caller
 * invokes SaveLayout through ICanSaveMyLayout.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.Views
{
    /// <summary>
    /// Interaction logic for SelectComponentTimeProfileView.xaml. 
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class SelectComponentTimeProfileView : ICanSaveMyLayout
    {
        /// <summary>
        /// The keys are unique per grid and carry the wizard and view name, so these layouts do not
        /// overwrite those of other wizard views.
        /// </summary>
        private const string GrdAvailableComponentTimeProfilesName = "FreepassWizard.SelectComponentTimeProfile.GrdAvailableComponentTimeProfiles";
        private const string GrdEntryPointElectronicComponentsName = "FreepassWizard.SelectComponentTimeProfile.GrdEntryPointElectronicComponents";

        private readonly IGridLayoutPersister layoutPersister;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectComponentTimeProfileView"/> class.
        /// </summary>
        /// <param name="layoutPersister">The layout persister.</param>
        public SelectComponentTimeProfileView(IGridLayoutPersister layoutPersister)
        {
            // LoadLayout runs only after InitializeComponent has created the grid fields from
            // XAML; SaveLayout and LoadLayout use the same key for each grid, so a saved layout is
            // found again.
            InitializeComponent();
            this.layoutPersister = layoutPersister;
            LoadLayout();
        }

        /// <summary>
        /// Saves the layout.
        /// </summary>
        public void SaveLayout()
        {
            layoutPersister.SaveLayout(GrdAvailableComponentTimeProfiles, GrdAvailableComponentTimeProfilesName);
            layoutPersister.SaveLayout(GrdEntryPointElectronicComponents, GrdEntryPointElectronicComponentsName);
        }

        /// <summary>
        /// Loads the layout.
        /// </summary>
        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdAvailableComponentTimeProfiles, GrdAvailableComponentTimeProfilesName);
            layoutPersister.LoadLayout(GrdEntryPointElectronicComponents, GrdEntryPointElectronicComponentsName);
        }
    }
}
