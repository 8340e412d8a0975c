/*
 * Hands out instances from the Autofac lifetime scope given at construction, either by type alone
 * or by type keyed on a Philosophy value.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Resolvers
{
    using System;

    using Autofac;

    using ObroRio.EasyAccess.Common.Core.Philosophy;

    public class RepositoryFactory : IRepositoryFactory
    {
        #region FIELDS

        private readonly ILifetimeScope scope;

        #endregion

        #region CONSTRUCTORS

        public RepositoryFactory(ILifetimeScope scope)
        {
            // A null scope is rejected here rather than failing later on the first Resolve call.
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }
            this.scope = scope;
        }

        #endregion

        #region PUBLIC METHODS

        public T Resolve<T>()
        {
            return this.scope.Resolve<T>();
        }

        public T Resolve<T>(Philosophy philosophy)
        {
            // Autofac throws when no registration exists for this type under the given key.
            return this.scope.ResolveKeyed<T>(philosophy);
        }

        #endregion
    }
}
