/*
 * Controller base that accepts only an IChildScopeManager and keeps unit-of-work change tracking
 * on.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    using Modularity;

    public abstract class TransferControllerBase : ControllerBase
    {
        protected override bool NoTracking => false;

        protected TransferControllerBase(IChildScopeManager scopeManager)
            : base(scopeManager)
        {
        }
    }
}
