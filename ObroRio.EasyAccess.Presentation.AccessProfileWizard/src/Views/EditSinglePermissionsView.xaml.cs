/*
 * Code-behind for the FocusPro single-permissions step. It holds two grids of components to assign
 * and to unassign, and persists their layouts through an injected IGridLayoutPersister. Each grid
 * keeps one fixed key. The constructor restores both layouts after the grids are built, and
 * SaveLayout writes them back under the same keys when called through ICanSaveMyLayout.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Views
{
    /// <summary>
    /// Interaction logic for EditSinglePermissionsView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class EditSinglePermissionsView : UserControl, ICanSaveMyLayout
    {
        /// <summary>
        /// Unlike the other views, each key is written as one literal, but it still follows the
        /// wizard, step and grid naming, so it stays distinct per grid.
        /// </summary>
        private const string GrdItemsToAssignComponentsName = "AccessProfileWizard.EditSinglePermissions.GrdItemsToAssignComponents";
        private const string GrdItemsToUnassignComponentsName = "AccessProfileWizard.EditSinglePermissions.GrdItemsToUnassignComponents";

        private readonly IGridLayoutPersister layoutPersister;

        public EditSinglePermissionsView(IGridLayoutPersister layoutPersister)
        {
            // Builds the grid fields that LoadLayout passes to the persister.
            InitializeComponent();

            this.layoutPersister = layoutPersister;
            // Runs once per view instance, after the persister field is assigned.
            LoadLayout();
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(this.GrdItemsToAssignComponents, GrdItemsToAssignComponentsName);
            layoutPersister.LoadLayout(this.GrdItemsToUnassignComponents, GrdItemsToUnassignComponentsName);
        }

        public void SaveLayout()
        {
            // Each grid is saved under the key it was loaded from, so layouts round-trip between
            // sessions.
            layoutPersister.SaveLayout(this.GrdItemsToAssignComponents, GrdItemsToAssignComponentsName);
            layoutPersister.SaveLayout(this.GrdItemsToUnassignComponents, GrdItemsToUnassignComponentsName);
        }
    }
}
