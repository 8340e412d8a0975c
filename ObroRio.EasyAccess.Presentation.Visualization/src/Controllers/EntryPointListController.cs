/*
 * Controller for the entry point list that passes its scope manager to ControllerBase and fixes
 * two overrides: ServiceName returns the literal "EntryPointList" and NoTracking always returns
 * true.
 */
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.Visualization.Controllers
{
    public class EntryPointListController : ControllerBase
    {
        public EntryPointListController(IChildScopeManager lifetimeScope) :
            base(lifetimeScope)
        { }

        public override string ServiceName
        {
            get { return "EntryPointList"; }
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
