/*
 * Queries door groups in four ways: all of them, one by id with chosen navigation properties, all
 * of a locking plan with details, or those of a locking plan that are tied to one electronic
 * component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    public interface IDoorGroupRepository : IRepositoryForLockingplan<DoorGroup, int>
    {
        /// <summary>
        /// Unlike the inherited Find, the caller names the properties to load with the single
        /// entity.
        /// </summary>
        DoorGroup EntityIncluding(int id, params Expression<Func<DoorGroup, object>>[] includeProperties);

        IQueryable<DoorGroup> All { get; }

        IEnumerable<DoorGroup> GetAllForLockingPlanWithDetails(int lockingPlanId);

        IQueryable<DoorGroup> GetAllForLockingPlanAndElectronicComponentNoDetails(int lockingPlanId,
                                                                                  int electronicComponentId);
    }
}
