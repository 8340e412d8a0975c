/*
 * Component time profiles grid controller. It adds only a service name to GridControllerBase and
 * passes its scope manager through.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Controllers
{
    [PhilosophySpecific]
    public class ComponentTimeProfilesGridController : GridControllerBase
    {
        /// <summary>
        /// Fixed identifier for this grid controller.
        /// </summary>
        public override string ServiceName => "ComponentTimeProfilesGrid";

        /// <summary>
        /// No setup beyond the base constructor.
        /// </summary>
        public ComponentTimeProfilesGridController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }
    }
}
