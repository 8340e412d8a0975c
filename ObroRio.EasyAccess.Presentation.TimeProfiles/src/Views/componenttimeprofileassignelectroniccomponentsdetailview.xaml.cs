/*
 * Code-behind for a detail screen with two grids of electronic components, one for those to assign
 * and one for those to unassign. The constructor restores both layouts, and SaveLayout stores them
 * under two fixed keys.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Views
{
    /// <summary>
    /// Interaction logic for ComponentTimeProfileAssignElectronicComponentsDetailView.xaml
    /// </summary>
    public sealed partial class ComponentTimeProfileAssignElectronicComponentsDetailView : UserControl, ICanSaveMyLayout
    {
        private const string GrdItemsToAssignName = "TimeProfiles.ComponentTimeProfileAssignElectronicComponents.GrdItemsToAssign";
        private const string GrdItemsToUnassignName = "TimeProfiles.ComponentTimeProfileAssignElectronicComponents.GrdItemsToUnassign";

        private readonly IGridLayoutPersister layoutPersister;

        public ComponentTimeProfileAssignElectronicComponentsDetailView(
            IGridLayoutPersister layoutPersister)
        {
            InitializeComponent();
            this.layoutPersister = layoutPersister;
            // This comes after InitializeComponent and the field assignment, because LoadLayout
            // reads both grids and the persister.
            LoadLayout();
        }

        public void SaveLayout()
        {
            // SaveLayout and LoadLayout must use the same key for each grid so that a saved layout
            // is found again.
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
