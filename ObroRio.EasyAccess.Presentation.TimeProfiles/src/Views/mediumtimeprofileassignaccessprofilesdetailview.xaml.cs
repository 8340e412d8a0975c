/*
 * Code-behind for the FocusPro detail screen that lists access profiles to assign and to unassign
 * in two grids. Their layouts are restored when the control is built and saved by SaveLayout under
 * two fixed keys.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Views
{
    /// <summary>
    /// Interaction logic for MediumTimeProfileAssignAccessProfilesDetailView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class MediumTimeProfileAssignAccessProfilesDetailView : UserControl, ICanSaveMyLayout
    {
        /// <summary>
        /// The grid names match those of the medium assign view, but the middle segment
        /// MediumTimeProfileAssignAccessProfiles keeps this screen's layouts apart from that
        /// view's.
        /// </summary>
        private const string GrdItemsToAssignName = "TimeProfiles.MediumTimeProfileAssignAccessProfiles.GrdItemsToAssign";
        private const string GrdItemsToUnassignName = "TimeProfiles.MediumTimeProfileAssignAccessProfiles.GrdItemsToUnassign";

        private readonly IGridLayoutPersister layoutPersister;

        public MediumTimeProfileAssignAccessProfilesDetailView(
            IGridLayoutPersister layoutPersister)
        {
            InitializeComponent();
            this.layoutPersister = layoutPersister;
            // LoadLayout reads the grids created by InitializeComponent and the persister just
            // stored, so it must run last.
            LoadLayout();
        }

        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.GrdItemsToAssign, GrdItemsToAssignName);
            this.layoutPersister.SaveLayout(this.GrdItemsToUnassign, GrdItemsToUnassignName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.GrdItemsToAssign, GrdItemsToAssignName);
            this.layoutPersister.LoadLayout(this.GrdItemsToUnassign, GrdItemsToUnassignName);
        }
    }
}
