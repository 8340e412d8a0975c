// Stand-in for MvvmBlazor, which no registry here serves: only the members the project calls.
using Microsoft.Extensions.DependencyInjection;

namespace MvvmBlazor.Extensions
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Nothing to register: the components resolve their view models from the services and bind
        /// to them themselves. Kept so a host calls it as it would the library's.
        /// </summary>
        public static IServiceCollection AddMvvm(this IServiceCollection services) => services;
    }
}
