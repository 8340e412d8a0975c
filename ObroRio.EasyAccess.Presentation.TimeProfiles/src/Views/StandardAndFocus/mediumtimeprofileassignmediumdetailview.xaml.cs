/*
 * Code-behind for a detail screen with two grids, one for media to assign and one for media to
 * unassign. The constructor restores the column layouts of both grids, and SaveLayout writes them
 * back under two fixed keys.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Views.StandardAndFocus
{
    /// <summary>
    /// Interaction logic for MediumTimeProfileAssignMediumDetailView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public sealed partial class MediumTimeProfileAssignMediumDetailView : UserControl, ICanSaveMyLayout
    {
        private const string GrdItemsToAssignName = "TimeProfiles.MediumTimeProfileAssignMedium.GrdItemsToAssign";
        private const string GrdItemsToUnassignName = "TimeProfiles.MediumTimeProfileAssignMedium.GrdItemsToUnassign";

        private readonly IGridLayoutPersister layoutPersister;

        public MediumTimeProfileAssignMediumDetailView(
            IGridLayoutPersister layoutPersister)
        {
            InitializeComponent();
            // The persister is stored before LoadLayout runs, because LoadLayout reads it together
            // with the grids created by InitializeComponent.
            this.layoutPersister = layoutPersister;
            LoadLayout();
        }

        public void SaveLayout()
        {
            // These are the same literals LoadLayout uses. Changing a key on only one side means a
            // saved layout is no longer read back.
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
