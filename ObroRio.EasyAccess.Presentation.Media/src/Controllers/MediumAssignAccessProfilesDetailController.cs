/*
 * Assignment detail controller for a medium's access profiles, marked
 * PhilosophySpecific(Philosophy.FocusPro); all its behaviour comes from
 * AssignmentDetailControllerBase, typed with the assignment view model, the medium entity view
 * model and the Medium entity.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media.Controllers
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediumAssignAccessProfilesDetailController : AssignmentDetailControllerBase<MediumAssignAccessProfilesViewModel, EntityViewModel<Medium>, Medium>
    {
        public override string ServiceName => "MediumAssignAccessProfilesDetail";

        public MediumAssignAccessProfilesDetailController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }
    }
}
