/*
 * Manages Uiu devices. It wraps IUiuDeviceRepository for validation, saving and lookups, and an
 * electronic component repository for finding the components a Uiu can take. The current locking
 * plan id is asked of the current user manager on each call. The component repository, however, is
 * tied to the locking plan philosophy read once in the constructor. Query results are materialized
 * before they are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace ObroRio.EasyAccess.Common.Services.SeaNet
{
    
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.GarbeRia;

    public class UiuManager : SeaNetManager, IUiuManager
    {
        private readonly IElectronicComponentRepository electronicComponentRepository;
        private readonly IUiuDeviceRepository uiuRepository;
        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// Set once in the constructor to a manipulator built around this manager instance.
        /// </summary>
        public IEntityManipulator<UiuDevice, int> UiuManipulator { get; private set; }

        public UiuManager(IRepositoryFactory repositoryFactory, ICurrentUserManager currentUserManager)
            : base(repositoryFactory)
        {
            if (currentUserManager == null)
            {
                throw new ArgumentNullException(nameof(currentUserManager));
            }

            if (repositoryFactory == null)
            {
                throw new ArgumentNullException(nameof(repositoryFactory));
            }

            this.currentUserManager = currentUserManager;
            // The philosophy is read only here. The component repository therefore stays resolved
            // for it for this instance's lifetime, even if the current locking plan changes
            // afterwards.
            var lockingplanPhilosophy = this.currentUserManager.GetCurrentLockingPlanPhilosophy();
            this.uiuRepository = repositoryFactory.Resolve<IUiuDeviceRepository>();
            this.electronicComponentRepository = repositoryFactory.Resolve<IElectronicComponentRepository>(lockingplanPhilosophy);
            this.UiuManipulator = new Manipulators.UiuManipulator(this);
        }

        public ValidationResult<UiuDevice> Validate(UiuDevice entity)
        {
            return this.uiuRepository.Validate(entity);
        }

        public ValidationResult<UiuDevice> ValidateProperty(UiuDevice entity, Expression<Func<UiuDevice, object>> propertyDescriptor)
        {
            return this.uiuRepository.ValidateProperty(entity, propertyDescriptor);
        }

        public void InsertOrUpdate(UiuDevice entity)
        {
            this.uiuRepository.InsertOrUpdate(entity);
        }

        public void RevertChanges(object entity)
        {
        }

        public IEnumerable<UiuDevice> GetAllUiusForCurrentLockingPlan()
        {
            // ToList runs the query immediately, so callers receive a fixed list rather than a
            // deferred query.
            return this.uiuRepository.AllForLockingplan(this.currentUserManager.GetCurrentLockingplanId()).ToList();
        }

        public IEnumerable<UiuDevice> GetAllProgrammedUiusForCurrentLockingPlan()
        {
            return this.uiuRepository.AllForLockingplan(currentUserManager.GetCurrentLockingplanId()).ToArray();
        }

        public IEnumerable<UiuDevice> GetAllUiusForLockingPlan(int id)
        {
            return this.uiuRepository.AllForLockingplan(id).ToArray();
        }

        public bool ExistsAnyUiuDevice()
        {
            // Any lets the query stop at the first matching device instead of loading them all.
            return this.uiuRepository.AllForLockingplan(currentUserManager.GetCurrentLockingplanId()).Any();
        }

        public UiuDevice GetUiuWithDetails(int uiuId)
        {
            return this.uiuRepository.Find(uiuId);
        }

        public IEnumerable<ElectronicComponent> GetAvailableComponentsForUiu(int uiuId)
        {
            // Because && binds tighter than ||, a component matches if it has SwConfigId 2 or 3
            // and no Uiu yet, or if it is already assigned to uiuId whatever its SwConfigId. For
            // example, SwConfigId 1 assigned to uiuId is included, while SwConfigId 2 assigned to
            // another Uiu is not.
            return this.electronicComponentRepository.AllForLockingplan(currentUserManager.GetCurrentLockingplanId()).Where(ec => (ec.SwConfigId == 2 || ec.SwConfigId == 3) && ec.UiuDeviceId == null || ec.UiuDeviceId == uiuId).ToList();
        }
    }
}
