/*
 * Message board controller that passes its scope manager to ControllerBase, returns the literal
 * "MessageBoard" as ServiceName and always returns true for NoTracking.
 */
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.Visualization.Controllers
{
    public class MessageBoardController : ControllerBase
    {
        public MessageBoardController(IChildScopeManager lifetimeScope) :
            base(lifetimeScope)
        { }

        public override string ServiceName
        {
            get { return "MessageBoard"; }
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
