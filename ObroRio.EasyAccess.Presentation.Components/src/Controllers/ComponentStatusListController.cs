/*
 * Grid controller for the component status list; beyond its constructor it adds only the fixed
 * service name ComponentStatusList to its base.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;

    public class ComponentStatusListController : GridControllerBase
    {
        public ComponentStatusListController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        public override string ServiceName => "ComponentStatusList";
    }
}
