/*
 * Provides the access-profiles grid controller, which inherits all of its grid behaviour from the
 * shared grid base and supplies only its service name.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles.Controllers
{
    [PhilosophySpecific]
    public class AccessProfilesGridController : GridControllerBase
    {
        public AccessProfilesGridController(IChildScopeManager scopeManger)
            : base(scopeManger)
        {
        }

        /// <summary>
        /// Constant name this grid controller reports through the base's ServiceName override.
        /// </summary>
        public override string ServiceName => "AccessProfilesGrid";
    }
}
