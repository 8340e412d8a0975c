/*
 * Grid controller for door groups, marked for the Focus philosophy; beyond its constructor it
 * supplies only the fixed service name DoorGroupsGrid.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;

    [PhilosophySpecific(Philosophy.Focus)]
    public class DoorGroupsGridController : GridControllerBase
    {
        public DoorGroupsGridController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        public override string ServiceName => "DoorGroupsGrid";
    }
}
