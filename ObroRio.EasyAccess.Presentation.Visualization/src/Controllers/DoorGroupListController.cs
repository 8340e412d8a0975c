/*
 * Controller for the door group list that passes its scope manager to ControllerBase and fixes two
 * overrides: ServiceName returns the literal "DoorGroupList" and NoTracking always returns true.
 */
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.Visualization.Controllers
{
    public class DoorGroupListController : ControllerBase
    {
        public DoorGroupListController(IChildScopeManager lifetimeScope) :
            base(lifetimeScope)
        { }

        public override string ServiceName
        {
            get { return "DoorGroupList"; }
        }
        protected override bool NoTracking
        {
            get
            {
                return true;
            }
        }
    }
}
