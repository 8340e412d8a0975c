/*
 * Controller for assigning access profiles to a medium time profile. It closes
 * AssignmentDetailControllerBase over MediumTimeProfileAssignAccessProfilesViewModel,
 * MediumTimeProfileViewModel and the MediumTimeProfile entity, so all its behaviour comes from
 * that base class.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Controllers
{
    [PhilosophySpecific]
    public class MediumTimeProfileAssignAccessProfilesDetailController :
        AssignmentDetailControllerBase
            <MediumTimeProfileAssignAccessProfilesViewModel, MediumTimeProfileViewModel, MediumTimeProfile>
    {
        /// <summary>
        /// Passes the scope manager to the base unchanged.
        /// </summary>
        public MediumTimeProfileAssignAccessProfilesDetailController(
            IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        /// <summary>
        /// Fixed identifier reported by this controller.
        /// </summary>
        public override string ServiceName => "MediumTimeProfileAssignAccessProfilesDetail";
    }
}
