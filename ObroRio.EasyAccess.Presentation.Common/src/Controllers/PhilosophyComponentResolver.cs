/*
 * Resolves components whose registration name depends on the current user's locking plan
 * philosophy; ControllerBase uses it for controllers marked with PhilosophySpecificAttribute. The
 * given name is suffixed with the philosophy, and only that suffixed registration is looked up.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    using System;
    using Autofac;
    using Autofac.Core;
    using global::ObroRio.EasyAccess.Common.Core.Philosophy;
    using global::ObroRio.EasyAccess.Common.Services.Security;

    public class PhilosophyComponentResolver : IPhilosophyComponentResolver, IComponentResolver
    {
        private readonly ICurrentUserManager userManager;

        public PhilosophyComponentResolver(ICurrentUserManager userManager)
        {
            this.userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
        }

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

            // The philosophy is read on every call, so a change to it takes effect on the next
            // resolve.
            Philosophy currentPhilosophy = this.userManager.GetCurrentLockingPlanPhilosophy();

            string preferedServiceName = GetPhilosophyServiceName(currentPhilosophy, defaultServiceName);

            // There is no fallback to the unsuffixed name. If the suffixed registration is
            // missing, an exception is thrown whose message shows the unsuffixed name together
            // with the philosophy.
            if (scope.IsRegisteredWithName<T>(preferedServiceName))
            {
                return scope.ResolveNamed<T>(preferedServiceName, parameters);
            }

            throw new Exception(
                $"ResolveNamedForCurrentPhilosophy error. Cannot find registered service with name: {defaultServiceName} for type: {typeof(T).Name} and current philosophy: {currentPhilosophy}");
        }

        private static string GetPhilosophyServiceName(Philosophy planPhilosophy, string defaultServiceName)
        {
            // For example, name "Doors" and philosophy P give "Doors.P", using the enum's string
            // form.
            return $"{defaultServiceName}.{planPhilosophy}";
        }
    }
}
