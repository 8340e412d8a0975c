/*
 * Code-behind for a view with two grids. Their column layouts are restored when the view is built
 * and saved when SaveLayout is called, each under its own storage key through the injected
 * persister.
 */
using System.Windows.Controls;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Security.Views
{
    public sealed partial class UserAssignLockingplansDetailView : UserControl, ICanSaveMyLayout
    {
        /// <summary>
        /// Separate keys keep the two grids' layouts from overwriting each other.
        /// </summary>
        private const string GrdItemsToAssignName = "Security.UserAssignLockingplan.GrdItemsToAssign";
        private const string GrdItemsToUnassignName = "Security.UserAssignLockingplan.GrdItemsToUnassign";
        private readonly IGridLayoutPersister layoutPersister;

        public UserAssignLockingplansDetailView(IGridLayoutPersister layoutPersister)
            : base()
        {
            // This must run before LoadLayout, which needs the grid fields that
            // InitializeComponent sets up.
            this.InitializeComponent();

            this.layoutPersister = layoutPersister;

            this.LoadLayout();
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
