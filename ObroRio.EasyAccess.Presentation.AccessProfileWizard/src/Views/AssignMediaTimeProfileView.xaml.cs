/*
 * Code-behind for a FocusPro wizard step showing three DevExpress grids whose layouts go through
 * an injected IGridLayoutPersister. Each grid is paired with a fixed key. LoadLayout and
 * SaveLayout use the same grid-key pairs, so a saved layout is found again on load. Layouts are
 * restored once at construction; saving happens only when SaveLayout is called through
 * ICanSaveMyLayout.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Views
{
    /// <summary>
    /// Interaction logic for AssignMediaTimeProfileView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class AssignMediaTimeProfileView : UserControl, ICanSaveMyLayout
    {
        /// <summary>
        /// All three keys share this step's prefix, so each grid gets its own stored layout. Load
        /// and save must keep the same key for a grid, or a stored layout is looked up under a
        /// different name.
        /// </summary>
        private const string GrdAvailableMediumTimeProfilesName = "AccessProfileWizard.AssignMediaTimeProfiles." + "GrdAvailableMediumTimeProfiles";
        private const string GrdAccessProfilesName = "AccessProfileWizard.AssignMediaTimeProfiles." + "GrdAccessProfiles";
        private const string GrdAssignedMediaName = "AccessProfileWizard.AssignMediaTimeProfiles." + "GrdAssignedMedia";

        private readonly IGridLayoutPersister layoutPersister;

        public AssignMediaTimeProfileView(IGridLayoutPersister layoutPersister)
        {
            // The grid fields are created by InitializeComponent, so it must run before LoadLayout
            // reaches them.
            InitializeComponent();

            this.layoutPersister = layoutPersister;
            // The persister is stored before this call because LoadLayout uses it.
            LoadLayout();
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(this.GrdAvailableMediumTimeProfiles, GrdAvailableMediumTimeProfilesName);
            layoutPersister.LoadLayout(this.GrdAccessProfiles, GrdAccessProfilesName);
            layoutPersister.LoadLayout(this.GrdAssignedMedia, GrdAssignedMediaName);
        }

        public void SaveLayout()
        {
            // Same grid-key pairs as LoadLayout, in the same order, so the next construction
            // restores exactly what is written here.
            layoutPersister.SaveLayout(this.GrdAvailableMediumTimeProfiles, GrdAvailableMediumTimeProfilesName);
            layoutPersister.SaveLayout(this.GrdAccessProfiles, GrdAccessProfilesName);
            layoutPersister.SaveLayout(this.GrdAssignedMedia, GrdAssignedMediaName);
        }
    }
}
