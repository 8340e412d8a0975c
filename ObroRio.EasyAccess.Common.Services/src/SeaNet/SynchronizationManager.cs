using System;
using System.Data.Entity.Infrastructure;
using System.Linq;

using Autofac;

using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia;
using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.GarbeRia;

namespace ObroRio.EasyAccess.Common.Services.SeaNet
{
    /// <summary>
    /// The synchronization manager.
    /// </summary>
    public abstract class SynchronizationManager : ISynchronizationManager
    {
        /// <summary>
        /// The lifetime scope.
        /// </summary>
        private readonly ILifetimeScope lifetimeScope;

        /// <summary>
        /// The current user manager.
        /// </summary>
        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizationManager"/> class.
        /// </summary>
        /// <param name="lifetimeScope">
        /// The lifetime scope.
        /// </param>
        /// <param name="currentUserManager">
        /// The current user manager.
        /// </param>
        protected SynchronizationManager(ILifetimeScope lifetimeScope, ICurrentUserManager currentUserManager)
        {
            if (lifetimeScope == null)
            {
                throw new ArgumentNullException(nameof(lifetimeScope));
            }

            if (currentUserManager == null)
            {
                throw new ArgumentNullException(nameof(currentUserManager));
            }

            this.lifetimeScope = lifetimeScope;
            this.currentUserManager = currentUserManager;
        }

        /// <summary>
        /// Gets a value indicating whether this is the vnt synchronization manager.
        /// </summary>
        protected abstract bool IsVntSynchronizationManager { get; }

        /// <summary>
        /// Gets the synchronization interval from the current locking plan.
        /// </summary>
        /// <returns>
        /// The interval of the synchronization planning. 
        /// </returns>
        public TimeSpan GetSynchronizationInterval()
        {
            // The locking plan id is read before the child scope is opened, so the query always
            // targets the plan current at call time.
            var lockingplanId = this.currentUserManager.GetCurrentLockingplanId();
            using (var childScope = this.lifetimeScope.BeginLifetimeScope())
            {
                var lockingplan = childScope.Resolve<IRepositoryFactory>().Resolve<ILockingplanRepository>()
                    .GetAllLockingPlans(true).Where(l => l.Id == lockingplanId);
                // First throws InvalidOperationException when no locking plan has the current id;
                // there is no fallback interval.
                var intervalOfLockingplan =
                    lockingplan.Select(l => new { UiuInterval = l.SynchroIntervalUiu, VntInterval = l.SynchroIntervalVnt })
                        .First();
                // Each subclass reads only its own interval column, so one locking plan carries
                // separate UIU and VNT schedules.
                return this.IsVntSynchronizationManager ? intervalOfLockingplan.VntInterval : intervalOfLockingplan.UiuInterval;
            }
        }

        /// <summary>
        /// Plans the next synchronization.
        /// </summary>
        /// <param name="fromTime">
        /// The from time.
        /// </param>
        /// <param name="interval">
        /// The interval.
        /// </param>
        /// <returns>
        /// Boolean to verify the execution.
        /// </returns>
        public bool PlanNextSynchronization(DateTime fromTime, TimeSpan interval)
        {
            return this.PlanNextSynchronizationExecution(interval, fromTime, false);
        }

        /// <summary>
        /// Plans the next synchronization.
        /// </summary>
        /// <param name="interval">
        /// The interval.
        /// </param>
        /// <returns>
        /// The bool.
        /// </returns>
        public bool PlanNextSynchronizationIgnoreCurrentPlan(TimeSpan interval)
        {
            return this.PlanNextSynchronizationExecution(interval, null, true);
        }

        /// <summary>
        /// Saves the device synchronization data.
        /// </summary>
        /// <param name="deviceId">
        /// The device id.
        /// </param>
        /// <param name="lastSynchronization">
        /// The last synchronization.
        /// </param>
        /// <param name="softwareVersion">
        /// The software version.
        /// </param>
        public void SaveDeviceSynchronizationData(int deviceId, DateTime lastSynchronization, string softwareVersion)
        {
            // Up to three attempts; only a concurrency conflict leads to another try, because each
            // attempt uses a fresh scope and reloads the device.
            for (var i = 0; i < 3; i++)
            {
                try
                {
                    using (var childScope = this.lifetimeScope.BeginLifetimeScope())
                    {
                        var unitOfWorkService = childScope.Resolve<IUnitOfWorkService>();

                        if (this.IsVntSynchronizationManager)
                        {
                            this.ModifyDevice<VntDevice>(childScope, deviceId, lastSynchronization, softwareVersion);
                        }
                        else 
                        {
                            this.ModifyDevice<UiuDevice>(childScope, deviceId, lastSynchronization, softwareVersion);
                        }

                        // Saving once after the modification keeps the timestamp and software
                        // version in a single unit of work.
                        unitOfWorkService.SaveChanges(); 
                        // A successful save ends the loop so the device is not written again.
                        break;
                    }
                }
                catch (DbUpdateConcurrencyException)
                {
                    // Concurrency exception occurred -> just ignore it, there will be a next sync for sure :-)
                }
                catch (Exception)
                {
                    // Whatever happened just ignore it.
                    break;
                }
            }
        }

        /// <summary>
        /// Updates the synchronization data of a device.
        /// </summary>
        /// <typeparam name="TType">
        /// The device type.
        /// </typeparam>
        /// <param name="scope">
        /// The scope.
        /// </param>
        /// <param name="deviceId">
        /// The device id.
        /// </param>
        /// <param name="lastSynchronization">
        /// The last synchronization.
        /// </param>
        /// <param name="softwareVersion">
        /// The software version.
        /// </param>
        private void ModifyDevice<TType>(ILifetimeScope scope, int deviceId, DateTime lastSynchronization, string softwareVersion)
            where TType : GarbeRiaDevice
        {
            var repository = scope.Resolve<IRepository<TType, int>>();
            // If the id is unknown, device is null here and the resulting exception is swallowed
            // by the general catch, which stops retrying.
            var device = repository.Find(deviceId);
            device.LastSynchronized = lastSynchronization;
            device.SoftwareVersion = softwareVersion;
            repository.InsertOrUpdate(device);
        }

        /// <summary>
        /// Gets the next synchronization time.
        /// </summary>
        /// <returns>
        /// The <see cref="Nullable"/>.
        /// </returns>
        public DateTime? GetNextSynchronizationTime()
        {
            // This resolves from the root scope, not a child scope, so the repository lives as
            // long as the manager's scope.
            var repository = this.lifetimeScope.Resolve<ISynchronizationRepository>();
            var lockingplanId = this.currentUserManager.GetCurrentLockingplanId();
            // Returns null both when no synchronization row exists and when the row has no planned
            // time.
            return repository.AllForLockingplan(lockingplanId)
                .Where(s => s.IsVnt == IsVntSynchronizationManager)
                .Select(s => s.Planned)
                .FirstOrDefault();
        }

        /// <summary>
        /// The plan next synchronization.
        /// </summary>
        /// <param name="interval">
        /// The interval.
        /// </param>
        /// <param name="fromTime">
        /// The from Time.
        /// </param>
        /// <param name="ignoreCurrentPlan">
        /// The ignore Current Plan.
        /// </param>
        /// <returns>
        /// True, if the sync was succesfully planned. False, otherwise. 
        /// </returns>
        private bool PlanNextSynchronizationExecution(TimeSpan interval, DateTime? fromTime, bool ignoreCurrentPlan)
        {
            try
            {
                // A tracking scope is used so the loaded or created synchronization entity is
                // change-tracked and persisted by SaveChanges.
                using (var childScope = this.lifetimeScope.BeginLifetimeScopeWithTracking())
                {
                    var unitOfWorkService = childScope.Resolve<IUnitOfWorkService>();
                    var synchronizationRepository =
                        childScope.Resolve<ISynchronizationRepository>();

                    var lockingplanId = this.currentUserManager.GetCurrentLockingplanId();

                    // At most one synchronization row per locking plan and kind is assumed;
                    // FirstOrDefault takes the first if there are more.
                    var syncForUpdate =
                        synchronizationRepository.AllForLockingplan(lockingplanId)
                            .FirstOrDefault(v => v.IsVnt == IsVntSynchronizationManager);

                    // The first planning for a locking plan and kind creates the row on demand.
                    if (syncForUpdate == null)
                    {
                        syncForUpdate = synchronizationRepository.CreateNew();
                        syncForUpdate.LockingplanId = lockingplanId;
                        syncForUpdate.IsVnt = IsVntSynchronizationManager;
                    }

                    // check if the current sync is planned in the future or not
                    if (!ignoreCurrentPlan && syncForUpdate.Planned != null && syncForUpdate.Planned > fromTime)
                    {
                        // An existing plan later than fromTime is kept; with a null fromTime the
                        // comparison is false, so the plan is overwritten.
                        return false;
                    }

                    // Without fromTime the start is the local current time, as when ignoring the
                    // current plan.
                    syncForUpdate.Started = fromTime ?? DateTime.Now;
                    // A zero interval clears the plan; for example start 10:00 with 15 minutes
                    // gives planned 10:15, with zero gives null.
                    syncForUpdate.Planned = interval == default(TimeSpan) ? (DateTime?)null : syncForUpdate.Started.Value.Add(interval);
                    synchronizationRepository.InsertOrUpdate(syncForUpdate);
                    unitOfWorkService.SaveChanges();

                    // Returns false when the interval was zero, even though the cleared plan was
                    // saved.
                    return syncForUpdate.Planned != null;
                }
            }
            catch (Exception)
            {
                // do not throw any exception here, let the control continue!
                return false;
            }
        }
    }
}
