/*
 * Grid controller for entry points, marked for Standard and Focus; beyond its constructor it
 * supplies only the fixed service name EntryPointsGrid to its base.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;

    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class EntryPointsGridController : GridControllerBase
    {
        public EntryPointsGridController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        public override string ServiceName => "EntryPointsGrid";
    }
}
