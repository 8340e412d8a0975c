/*
 * Controller base that works directly in the given Autofac scope through SameScopeManager, with
 * change tracking left on.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    using Autofac;
    using Modularity;

    public abstract class ControllerBaseWithTheSameScope : ControllerBase
    {
        protected ControllerBaseWithTheSameScope(ILifetimeScope scope)
            : base(new SameScopeManager(scope))
        {
        }

        protected override bool NoTracking => false;
    }
}
