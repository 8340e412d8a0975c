/*
 * Provides VNT device access for the current user's locking plan by delegating validation, saving
 * and queries to a VNT device repository, and reading language names from a language repository.
 * Each query asks the current user manager for the locking plan id at call time, so a plan switch
 * is picked up per call. The VntManipulator is handed this manager. Language ids and names are
 * cached in one field that GeLanguageIdsAndNames clears or fills.
 */
using System;
using ObroRio.EasyAccess.Common.Services.Manipulators;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using Utility.Logging;

namespace ObroRio.EasyAccess.Common.Services.SeaNet
{
    /// <summary>
    /// The vnt config service.
    /// </summary>
    public class VntManager : SeaNetManager, IVntManager
    {
        private readonly ICurrentUserManager currentUserManager;
        private readonly IVntDeviceRepository vntDeviceRepository;
        private readonly IVntLanguageRepository vntLanguageRepository;
        private readonly ILogger logger;
        /// <summary>
        /// Cache for GeLanguageIdsAndNames; null means not loaded yet, cleared by a refresh, or
        /// left empty by a failed load.
        /// </summary>
        private IDictionary<int, string> preloadedLanguages; 

        public IEntityManipulator<VntDevice, int> VntManipulator { get; private set; }

        public VntManager(IRepositoryFactory repositoryFactory, ICurrentUserManager currentUserManager, ILogger logger)
            : base(repositoryFactory)
        {
            // This check runs only after the base constructor has already been given
            // repositoryFactory.
            if (repositoryFactory == null)
            {
                throw new ArgumentNullException(nameof(repositoryFactory));
            }

            if (currentUserManager == null)
            {
                throw new ArgumentNullException(nameof(currentUserManager));
            }

            this.currentUserManager = currentUserManager;
            // The manipulator is created before the repositories are assigned, so it must not use
            // them during its own construction.
            this.VntManipulator = new VntManipulator(this);
            // logger is not null-checked; a null logger would throw inside the catch of
            // GeLanguageIdsAndNames.
            this.logger = logger;

            this.vntDeviceRepository = repositoryFactory.Resolve<IVntDeviceRepository>();
            this.vntLanguageRepository = repositoryFactory.Resolve<IVntLanguageRepository>();
        }

        public ValidationResult<VntDevice> Validate(VntDevice entity)
        {
            return this.vntDeviceRepository.Validate(entity);
        }

        /// <summary>
        /// Unlike Validate, the repository is not consulted; the result only wraps the entity.
        /// </summary>
        public ValidationResult<VntDevice> ValidateProperty(VntDevice entity, Expression<Func<VntDevice, object>> propertyDescriptor)
        {
            // at the moment nothing to do here
            return new ValidationResult<VntDevice>(entity);
        }

        public void InsertOrUpdate(VntDevice entity)
        {
            this.vntDeviceRepository.InsertOrUpdate(entity);
        }

        public void RevertChanges(object entity)
        {
        }

        public IEnumerable<VntDevice> GetAllVntsForCurrentLockingPlan()
        {
            // Reuses GetAllVntsForLockingPlan with the current plan id; the array it returns is
            // copied into a list.
            return this.GetAllVntsForLockingPlan(this.currentUserManager.GetCurrentLockingplanId()).ToList();
        }

        public IEnumerable<VntDevice> GetAllVntsForLockingPlan(int id)
        {
            // Materialized so callers get a snapshot rather than a deferred query.
            return this.vntDeviceRepository.AllForLockingplan(id).ToArray();
        }

        public IEnumerable<VntDevice> GetAllProgrammedVntsForCurrentLockingPlan()
        {
            // Only devices with FunctionalStatusId Programmed count; HasActiveVntDevices uses
            // the same test.
            return this.vntDeviceRepository.AllForLockingplan(currentUserManager.GetCurrentLockingplanId()).Where(v => v.FunctionalStatusId == SeaNetFunctionalStatus.Programmed).ToList();
        }

        public bool ExistsAnyVntDevice()
        {
            // Counts devices of any functional status, whereas HasActiveVntDevices counts only
            // programmed ones.
            return this.vntDeviceRepository.AllForLockingplan(currentUserManager.GetCurrentLockingplanId()).Any();
        }

        public bool HasActiveVntDevices()
        {
            return this.vntDeviceRepository.AllForLockingplan(currentUserManager.GetCurrentLockingplanId()).Any(v => v.FunctionalStatusId == SeaNetFunctionalStatus.Programmed);
        }

        public VntDevice GetVntWithDetails(int vntId)
        {
            // The device is returned as Find gives it; this method adds no null check for an
            // unknown id.
            return this.vntDeviceRepository.Find(vntId);
        }

        /// <summary>
        /// refresh defaults to true here, so the cache is only used when the caller passes false
        /// explicitly.
        /// </summary>
        public IDictionary<int, string> GeLanguageIdsAndNames(bool refresh = true)
        {
            try
            {
                // Clearing the cache forces the null-coalescing assignment below to reload from
                // the repository.
                if (refresh)
                {
                    this.preloadedLanguages = null;
                }

                // The first call loads the dictionary and stores it; for example, a call with
                // refresh true followed by one with false makes one repository query and returns
                // the same dictionary both times.
                return this.preloadedLanguages ??
                       (this.preloadedLanguages = this.vntLanguageRepository.GetIdsAndNamesDictionary());
            }
            catch (Exception e)
            {
                // Failures are logged and null is returned, so callers must handle a null
                // dictionary.
                this.logger.Error(
                    $"{this}: {nameof(this.GeLanguageIdsAndNames)} failed. {e}");
                return null;
            }
        }
    }
}
