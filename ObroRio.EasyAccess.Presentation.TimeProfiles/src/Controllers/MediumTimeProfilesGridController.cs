using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Controllers
{
    /// <summary>
    /// Controller for the grid that lists medium time profiles.
    /// </summary>
    [PhilosophySpecific]
    public class MediumTimeProfilesGridController : GridControllerBase
    {
        /// <summary>
        /// Callers find the grid by this name, so it must stay unchanged.
        /// </summary>
        public override string ServiceName => "MediumTimeProfilesGrid";

        public MediumTimeProfilesGridController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }
    }
}
