/*
 * Grid controller for mechanical components, marked for Standard and Focus; beyond its constructor
 * it supplies only the fixed service name MechanicalComponentsGrid to its base.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;

    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class MechanicalComponentsGridController : GridControllerBase
    {
        public MechanicalComponentsGridController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        public override string ServiceName => "MechanicalComponentsGrid";
    }
}
