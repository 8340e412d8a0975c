using Autofac;
using Autofac.Core;

namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    /// <summary>Resolver for Autofac components.</summary>
    public interface IComponentResolver
    {
        /// <summary>Resolves a named service with parameters into an instance with given lifecycle context.</summary>
        /// <typeparam name="T">Type of the component.</typeparam>
        /// <param name="scope">Lifecycle context of resolved component.</param>
        /// <param name="defaultServiceName">View id.</param>
        /// <param name="parameters">Additional parameters.</param>
        /// <returns>Instance of resolved component.</returns>
        T ResolveNamed<T>(ILifetimeScope scope, string defaultServiceName, params Parameter[] parameters) where T : class;
    }
}
