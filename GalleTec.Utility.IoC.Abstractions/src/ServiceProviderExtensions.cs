/*
 * Resolves a named Autofac registration through a plain IServiceProvider by fetching its
 * ILifetimeScope and delegating to Autofac's TryResolveNamed.
 */
using System;
using Autofac;
using Microsoft.Extensions.DependencyInjection;

namespace GalleTec.Utility.IoC.Abstractions
{
    public static class ServiceProviderExtensions
    {
        public static bool TryResolveNamed<TService>(this IServiceProvider serviceProvider, string name, out TService service) where TService : class
        {
            try
            {
                return serviceProvider.GetService<ILifetimeScope>().TryResolveNamed(name, out service);
            }
            catch
            {
                // Any failure during lookup, such as no scope being available, yields false with a
                // null service instead of throwing.
                service = default;
                return false;
            }
        }
    }
}
