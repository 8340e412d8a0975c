/*
 * Provides the detail controller for the dialog that assigns media to access profiles. It reuses
 * the shared assignment-detail base, typed with the assign-media view model, the profile grid-row
 * view model and the AccessProfile entity, and adds only a service name.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Presentation.AccessProfiles.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles.Controllers
{
    [PhilosophySpecific]
    public class AccessProfileAssignMediaDetailController
        : AssignmentDetailControllerBase<AccessProfileAssignMediaViewModel, AccessProfileGridRowViewModel, AccessProfile>
    {
        public AccessProfileAssignMediaDetailController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        /// <summary>
        /// Constant service name reported by this controller; it is the only member the class
        /// overrides.
        /// </summary>
        public override string ServiceName => "AccessProfileAssignMediaDetail";
    }
}
