/*
 * Controller for assigning media to a medium time profile. Its assignment view model comes from
 * the StandardAndFocus view model namespace. All behaviour is inherited from
 * AssignmentDetailControllerBase.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels.StandardAndFocus;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Controllers
{
    [PhilosophySpecific]
    public class MediumTimeProfileAssignMediumDetailController
        : AssignmentDetailControllerBase<MediumTimeProfileAssignMediumViewModel, MediumTimeProfileViewModel,
            MediumTimeProfile>
    {
        /// <summary>
        /// Only forwards the scope manager to the base.
        /// </summary>
        public MediumTimeProfileAssignMediumDetailController(
            IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        /// <summary>
        /// Fixed identifier reported by this controller.
        /// </summary>
        public override string ServiceName => "MediumTimeProfileAssignMediumDetail";
    }
}
