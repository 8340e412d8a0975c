/*
 * Declares the controller for locking plan deletion. It forwards the child scope manager to its
 * base, keeps NoTracking off and supplies LockingPlanDeletion as its service name.
 */
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.Export.Controllers
{
    public class LockingPlanDeletionController : ControllerBase
    {
        public LockingPlanDeletionController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        protected override bool NoTracking 
        { 
            get { return false; } 
        }

        public override string ServiceName
        {
            get { return "LockingPlanDeletion"; }
        }


    }
}
