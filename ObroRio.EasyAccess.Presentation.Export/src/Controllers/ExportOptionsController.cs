/*
 * Declares the controller for export options. Like the detail controller, it only forwards the
 * scope manager to its base, but it leaves NoTracking off and names its service ExportOptions.
 */
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.Export.Controllers
{
    public class ExportOptionsController : ControllerBase
    {
        public ExportOptionsController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        protected override bool NoTracking
        {
            get { return false; }
        }

        public override string ServiceName
        {
            get { return "ExportOptions"; }
        }
    }
}
