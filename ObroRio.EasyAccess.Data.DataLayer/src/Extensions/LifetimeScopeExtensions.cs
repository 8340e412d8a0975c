/*
 * Opens a child Autofac scope and switches its UnitOfWorkTracking to tracking before returning it.
 * The caller owns the new scope and must dispose it.
 */
using Autofac;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Data.DataLayer.Extensions
{
    public static class LifetimeScopeExtensions
    {
        public static ILifetimeScope BeginLifetimeScopeWithTracking(this ILifetimeScope self)
        {
            var scopeWithTracking = self.BeginLifetimeScope();
            scopeWithTracking.Resolve<UnitOfWorkTracking>().NoTracking = false;
            return scopeWithTracking;
        }
    }
}
