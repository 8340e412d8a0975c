/*
 * Resolves a component by its exact registration name from the given Autofac scope, with no name
 * rewriting.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    using System;
    using Autofac;
    using Autofac.Core;

    public class ComponentResolver : IComponentResolver
    {
        public T ResolveNamed<T>(ILifetimeScope scope, string defaultServiceName, params Parameter[] parameters)
            where T : class
        {
            if (scope == null)
            {
                throw new ArgumentNullException(nameof(scope));
            }

            if (string.IsNullOrWhiteSpace(defaultServiceName))
            {
                throw new ArgumentNullException(nameof(defaultServiceName));
            }

            // Checking the registration first turns a missing name into an exception that states
            // both the service name and type T. A null scope, or a null or blank name, fails
            // earlier with ArgumentNullException.
            if (scope.IsRegisteredWithName<T>(defaultServiceName))
            {
                return scope.ResolveNamed<T>(defaultServiceName, parameters);
            }

            throw new Exception($"ResolveNamed error. Cannot find registered service with name: {defaultServiceName} for type: {typeof(T).Name}");
        }
    }
}
