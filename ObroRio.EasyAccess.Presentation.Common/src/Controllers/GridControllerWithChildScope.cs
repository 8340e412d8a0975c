/*
 * Grid controller in a child scope that refreshes like ControllerBaseWithChildScope, but with
 * unit-of-work change tracking switched off.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    using Autofac;
    using Modularity;

    public abstract class GridControllerWithChildScope : ControllerBaseWithChildScope
    {
        protected override bool NoTracking => true;

        protected GridControllerWithChildScope(ILifetimeScope scope)
            : base(scope)
        {
        }
    }
}
