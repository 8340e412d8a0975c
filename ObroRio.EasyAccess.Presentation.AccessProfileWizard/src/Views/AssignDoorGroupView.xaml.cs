/*
 * Code-behind for the door group assignment view, restoring and storing the layout of three grids
 * through an injected IGridLayoutPersister. Each grid is paired with a fixed key. The layout is
 * loaded once in the constructor, and SaveLayout writes with the same keys, so the two methods
 * must list the same grid and key pairs.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.AccessProfileWizard.Views;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Views
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class AssignDoorGroupView : ICanSaveMyLayout
    {
        private readonly IGridLayoutPersister layoutPersister;
        /// <summary>
        /// Keys carry the wizard and step name as a prefix, so they differ from those of grids in
        /// other views.
        /// </summary>
        private const string GrdItemsToAssignName = "AccessProfileWizard.AssignDoorGroup.GrdItemsToAssign";
        private const string GrdItemsToUnassignName = "AccessProfileWizard.AssignDoorGroup.GrdItemsToUnassign";
        private const string ElectronicComponentSubGridName = "AccessProfileWizard.AssignDoorGroup.ElectronicComponentSubGrid";

        public AssignDoorGroupView(IGridLayoutPersister layoutPersister)
        {
            // InitializeComponent loads the XAML and creates the named grids, so it must run
            // before LoadLayout touches them.
            InitializeComponent();
            this.layoutPersister = layoutPersister;
            LoadLayout();
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdItemsToAssign, GrdItemsToAssignName);
            layoutPersister.LoadLayout(GrdItemsToUnassign, GrdItemsToUnassignName);
            layoutPersister.LoadLayout(ElectronicComponentSubGrid, ElectronicComponentSubGridName);
        }

        public void SaveLayout()
        {
            // Uses the same keys as LoadLayout so that a saved layout is found again when the view
            // is next built.
            layoutPersister.SaveLayout(GrdItemsToAssign, GrdItemsToAssignName);
            layoutPersister.SaveLayout(GrdItemsToUnassign, GrdItemsToUnassignName);
            layoutPersister.SaveLayout(ElectronicComponentSubGrid, ElectronicComponentSubGridName);
        }
    }
}
