/*
 * Reads and deletes EntityChange rows. The GetAll variants wrap the base AllIncluding and differ
 * only in which navigation properties they eagerly load. The locking-plan methods add Where
 * clauses on top of GetAll or All, so their results stay deferred IQueryable until enumerated. The
 * pending and unfinished lookups count a change as open when it has no job transfers yet, or when
 * a linked transfer has status id 2, 3 or 4. Bulk deletion skips the change tracker by queuing raw
 * DELETE commands on the unit of work in batches of 256 ids.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Jobs;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using Utility.Logging;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs
{
    public class EntityChangeRepository : Repository<EntityChange, int>, IEntityChangeRepository
    {
        /// <summary>
        /// The same unit of work is passed to the base constructor; it is kept here so
        /// PrepareDeleteEntityChanges can queue SQL commands on it.
        /// </summary>
        private IUnitOfWork unitOfWork;

        public EntityChangeRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
            this.unitOfWork = unitOfWork;
        }

        public override ValidationResult<EntityChange> CanDelete(EntityChange entity)
        {
            return base.CanDelete(entity);
        }

        /// <summary>
        /// A missing id is ignored. Remove only marks the entity, so nothing is deleted in the
        /// database until changes are saved.
        /// </summary>
        public override void Delete(int id)
        {
            EntityChange componentJob = GetDataSet().Find(id);
            if (componentJob != null)
            {
                GetDataSet().Remove(componentJob);
            }
        }

        /// <summary>
        /// Eagerly loads every navigation this repository exposes, including the medium's article
        /// and person. AllForLockingPlan filters this set.
        /// </summary>
        public IQueryable<EntityChange> GetAll()
        {
            return AllIncluding(
                ch => ch.JobTransfers,
                ch => ch.ElectronicComponent,
                ch => ch.Medium,
                ch => ch.Medium.Article,
                ch => ch.Medium.Person,
                ch => ch.UiuDevice,
                ch => ch.VntDevice
            );
        }

        /// <summary>
        /// Uses the same include set as GetAllForSepJobTransfer. Each GetAllFor variant loads only
        /// the navigations for its kind of transfer, plus JobTransfers.
        /// </summary>
        public IQueryable<EntityChange> GetAllForComponentJobTransfer()
        {
            return AllIncluding(
                 ch => ch.ElectronicComponent,
                 ch => ch.JobTransfers);

        }

        public IQueryable<EntityChange> GetAllForMediumJobTransfer()
        {
            return AllIncluding(
                 ch => ch.Medium,
                 ch => ch.Medium.Article,
                 ch => ch.JobTransfers);
        }

        public IQueryable<EntityChange> GetAllForUiuJobTransfer()
        {
            return AllIncluding(
                 ch => ch.UiuDevice,
                 ch => ch.JobTransfers);
        }

        public IQueryable<EntityChange> GetAllForUiuDevice()
        {
            return AllIncluding(ch => ch.JobTransfers);
        }

        public IQueryable<EntityChange> GetAllForVntJobTransfer()
        {
            return AllIncluding(
                 ch => ch.VntDevice,
                 ch => ch.JobTransfers);
        }

        public IQueryable<EntityChange> GetAllForSepJobTransfer()
        {
            return AllIncluding(
                 ch => ch.ElectronicComponent,
                 ch => ch.JobTransfers);
        }

        public IQueryable<EntityChange> AllForLockingPlan(int lockingPlanId)
        {
            return GetAll().Where(ch => ch.LockingplanId == lockingPlanId);
        }

        public IQueryable<EntityChange> AllPlainForLockignplan(int lockingPlanId)
        {
            // Unlike AllForLockingPlan, this starts from All and eagerly loads no navigation
            // properties.
            return All.Where(ec => ec.LockingplanId == lockingPlanId);
        }

        public IQueryable<EntityChange> AllUnfinishedForLockingPlan(int lockingPlanId, int jobTypeId)
        {
            // Keeps a change if it has no transfers at all, or if it has at least one transfer of
            // the given job type with status id 2, 3 or 4. A change whose transfers are all of
            // other job types is excluded.
            int[] unfinishedJobStates = new[]{ 2, 3, 4 };
            return AllForLockingPlan(lockingPlanId)
                         .Where(c => c.JobTransfers.Count == 0
                              || c.JobTransfers.Any(t => t.JobTypeId == jobTypeId
                                                         && unfinishedJobStates.Contains(t.JobTransferStatusId)));
        }

        /// <summary>
        /// The first non-null id, checked in the order medium, component, uiu, vnt device, picks
        /// the filter. For example, with mediumId 5 and componentId 7, only MediumId == 5 is
        /// applied. It queries the raw set, so no navigations are loaded and no locking-plan or
        /// job-type filter applies.
        /// </summary>
        public IQueryable<EntityChange> GetAllPendingForJobTransfer(int? mediumId, int? componentId, int? uiuId, int? vntDeviceId)
        {
            int[] unfinishedJobStates = new[]{ 2, 3, 4 };
            if (mediumId.HasValue)
            {
                return GetDataSet().Where(ec =>
                                            ec.MediumId == mediumId
                                            && (ec.JobTransfers.Count == 0
                                                || ec.JobTransfers.Any(t => unfinishedJobStates.Contains(t.JobTransferStatusId))));
            }
            if (componentId.HasValue)
            {
                return GetDataSet().Where(ec =>
                                            ec.ElectronicComponentId == componentId
                                            && (ec.JobTransfers.Count == 0
                                                || ec.JobTransfers.Any(t => unfinishedJobStates.Contains(t.JobTransferStatusId))));
            }
            if (uiuId.HasValue)
            {
                return GetDataSet().Where(ec =>
                                             ec.UiuDeviceId == uiuId
                                             && (ec.JobTransfers.Count == 0
                                                 || ec.JobTransfers.Any(t => unfinishedJobStates.Contains(t.JobTransferStatusId))));
            }
            if (vntDeviceId.HasValue)
            {
                return GetDataSet().Where(ec =>
                                             ec.VntDeviceId == vntDeviceId
                                             && (ec.JobTransfers.Count == 0
                                                 || ec.JobTransfers.Any(t => unfinishedJobStates.Contains(t.JobTransferStatusId))));
            }
            // Reached only when all four ids are null.
            throw new System.ArgumentException("missing parameter!");
        }

        public override ValidationResult<EntityChange> ValidateProperty(EntityChange entity, Expression<Func<EntityChange, object>> propertyDescriptor)
        {
            return base.ValidateProperty(entity, propertyDescriptor);
        }

        public override ValidationResult<EntityChange> Validate(EntityChange entity)
        {
            return base.Validate(entity);
        }

        /// <summary>
        /// Splits the ids into batches and queues one DELETE ... IN (...) command per batch through
        /// the unit of work. An empty list queues nothing.
        /// </summary>
        public void PrepareDeleteEntityChanges(IList<int> entityChangeIds)
        {
            for (int i = 0; i < entityChangeIds.Count; i += 256)
            {
                // Every batch holds 256 ids except the last. For 600 ids, i = 0 and i = 256 give
                // 256 each, and i = 512 gives 600 - 512 = 88.
                int count = i + 256 < entityChangeIds.Count ? 256 : entityChangeIds.Count - i;
                unitOfWork.AddSqlCommand(new SqlCommand($"DELETE FROM [Jobs].[EntityChange] WHERE [Jobs].[EntityChange].[Id] IN ({string.Join(",", entityChangeIds.Skip(i).Take(count))})"));
            }
        }
    }
}
