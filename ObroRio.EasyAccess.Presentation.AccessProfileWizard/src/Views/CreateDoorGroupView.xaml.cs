/*
 * Code-behind for the FocusPro door-group step. It restores and saves the layouts of its two
 * grids, for items to assign and to unassign, through an injected IGridLayoutPersister. Layouts
 * load once at construction and are saved only when SaveLayout is called through ICanSaveMyLayout.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Views
{
    /// <summary>
    /// Interaction logic for CreateDoorGroupView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class CreateDoorGroupView : UserControl, ICanSaveMyLayout
    {
        /// <summary>
        /// The prefix names this step, keeping these keys apart from grids of other wizard steps.
        /// </summary>
        private const string GrdItemsToAssignName = "AccessProfileWizard.CreateDoorGroup." + "GrdItemsToAssign";
        private const string GrdItemsToUnassignName = "AccessProfileWizard.CreateDoorGroup." + "GrdItemsToUnassign";

        private readonly IGridLayoutPersister layoutPersister;

        public CreateDoorGroupView(IGridLayoutPersister layoutPersister)
        {
            // The grids must exist before LoadLayout uses them.
            InitializeComponent();

            this.layoutPersister = layoutPersister;
            // The layoutPersister field is set just above; calling this earlier would use it
            // unset.
            LoadLayout();
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(this.GrdItemsToAssign, GrdItemsToAssignName);
            layoutPersister.LoadLayout(this.GrdItemsToUnassign, GrdItemsToUnassignName);
        }

        public void SaveLayout()
        {
            // These keys must match LoadLayout's, or the saved layout is not found on the next
            // load.
            layoutPersister.SaveLayout(this.GrdItemsToAssign, GrdItemsToAssignName);
            layoutPersister.SaveLayout(this.GrdItemsToUnassign, GrdItemsToUnassignName);
        }
    }
}
