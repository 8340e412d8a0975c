/*
 * Declares the controller for the export detail view. It passes the child scope manager to its
 * base, turns NoTracking on and names its service ExportDetail.
 */
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.Export.Controllers
{
    public class ExportDetailController : ControllerBase
    {
        public ExportDetailController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        protected override bool NoTracking
        {
            get { return true; }
        }

        public override string ServiceName
        {
            get { return "ExportDetail"; }
        }
    }
}
