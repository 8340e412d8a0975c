/*
 * Top-level controller that passes its scope manager to ControllerBase, returns the literal "Main"
 * as ServiceName and always returns true for NoTracking.
 */
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.Visualization.Controllers
{
    public class MainController : ControllerBase
    {
        public MainController(IChildScopeManager lifetimeScope) :
            base(lifetimeScope)
        { }

        public override string ServiceName
        {
            get { return "Main"; }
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
