/*
 * Base class for the SeaNet managers. The constructor resolves a functional-status repository and
 * a synchronization repository from the factory, and subclasses reach the synchronization
 * repository through a protected property. Functional statuses are loaded once and reused until a
 * caller asks for a refresh. Connection types are built from the PcInterface enum rather than read
 * from a repository.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia;
using ObroRio.EasyAccess.Data.Model.Common;

namespace ObroRio.EasyAccess.Common.Services.SeaNet
{
    using System.Linq.Expressions;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
    using ObroRio.EasyAccess.Data.Model.GarbeRia;

    public abstract class SeaNetManager : ISeaNetManager
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ISeaNetFunctionalStatusRepository seaNetFunctionalStatusRepository;
        private readonly ISynchronizationRepository synchronizationRepository;
        /// <summary>
        /// Holds the cached functional statuses. Null means they have not been loaded yet or a
        /// refresh was requested.
        /// </summary>
        private IDictionary<int, string> preloadedSeaNetFunctionalStatuses;
        private IDictionary<int, string> preloadedIpAddressConnetionTypes;

        /// <summary>
        /// Gets the synchronization repository.
        /// </summary>
        protected ISynchronizationRepository SynchronizationRepository => this.synchronizationRepository;

        protected SeaNetManager(IRepositoryFactory repositoryFactory)
        {
            if (repositoryFactory == null)
            {
                throw new ArgumentNullException(nameof(repositoryFactory));
            }

            this.repositoryFactory = repositoryFactory;
            // Both repositories are resolved only here and kept in fields, so every later call on
            // this instance uses the same repository objects.
            this.seaNetFunctionalStatusRepository = this.repositoryFactory.Resolve<ISeaNetFunctionalStatusRepository>();
            this.synchronizationRepository = this.repositoryFactory.Resolve<ISynchronizationRepository>();
        }

        public IDictionary<int, string> GetSeaNetFunctionalStatusIdsAndNames(bool refresh = false)
        {
            if (refresh)
            {
                // Clearing the cache makes the ?? below query the repository again and store the
                // new dictionary. Without refresh, callers get back the very same cached
                // dictionary object.
                this.preloadedSeaNetFunctionalStatuses = null;
            }

            return this.preloadedSeaNetFunctionalStatuses ??
                   (this.preloadedSeaNetFunctionalStatuses =
                       this.seaNetFunctionalStatusRepository.GetIdsAndNamesDictionary());
        }

        public IDictionary<int, string> GetIpAddressConnectionTypesIdsAndNames(bool refresh = false)
        {
            var enumVales = Enum.GetValues(typeof(PcInterface));
            // A fresh dictionary is built on every call, whatever refresh holds. Each PcInterface
            // member's integer value maps to its name, so two members sharing one value would make
            // Add throw.
            this.preloadedIpAddressConnetionTypes = new Dictionary<int, string>();
            for (int i = 0; i < enumVales.Length; i++)
            {
                var enumName = Enum.GetName(typeof(PcInterface), enumVales.GetValue(i));
                this.preloadedIpAddressConnetionTypes.Add((int)enumVales.GetValue(i),enumName);
            }

            return this.preloadedIpAddressConnetionTypes;
        }        
    }

}
