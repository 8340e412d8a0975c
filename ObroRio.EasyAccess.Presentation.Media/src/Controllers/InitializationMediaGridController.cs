/*
 * Grid controller registered under the service name InitializationMediaGrid; apart from that name
 * it adds nothing to GridControllerBase and passes the child scope manager through to the base.
 */
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.Media.Controllers
{
    public class InitializationMediaGridController : GridControllerBase
    {
        public InitializationMediaGridController(IChildScopeManager scope) : base(scope)
        {
        }

        public sealed override string ServiceName => "InitializationMediaGrid";
    }
}
