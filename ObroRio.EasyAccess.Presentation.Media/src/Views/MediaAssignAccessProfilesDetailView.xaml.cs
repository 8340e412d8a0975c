/*
 * Hosts the two grids for assigning and unassigning access profiles to a medium and persists each
 * grid's layout under its own key through IGridLayoutPersister. Layouts are loaded once in the
 * constructor and written only when SaveLayout is called.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Media.Views
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class MediumAssignAccessProfilesDetailView : UserControl, ICanSaveMyLayout
    {
        #region Fields

        /// <summary>
        /// One key per grid keeps the two layouts apart; SaveLayout and LoadLayout use the same
        /// pair in the same grid order.
        /// </summary>
        private const string GrdItemsToAssignName = "Media.AssignAccessProfiles.GrdItemsToAssign";
        private const string GrdItemsToUnassignName = "Media.AssignAccessProfiles.GrdItemsToUnassign";

        private readonly IGridLayoutPersister layoutPersister;

        #endregion Fields

        #region Constructor
        public MediumAssignAccessProfilesDetailView(IGridLayoutPersister layoutPersister)
        {
            // InitializeComponent assigns both grid fields from XAML, so it must run before
            // LoadLayout uses them.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.LoadLayout();
        }
        #endregion Constructor

        #region Methods
        public void SaveLayout()
        {
            layoutPersister.SaveLayout(GrdItemsToAssign, GrdItemsToAssignName);
            layoutPersister.SaveLayout(GrdItemsToUnassign, GrdItemsToUnassignName);
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdItemsToAssign, GrdItemsToAssignName);
            layoutPersister.LoadLayout(GrdItemsToUnassign, GrdItemsToUnassignName);
        }
        #endregion Methods
    }
}
