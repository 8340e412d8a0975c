/*
 * Declares the access profile queries for one locking plan, on top of the generic repository
 * members. Most members return IQueryable, so a caller can still add filters or projections before
 * the query runs. The two List results are already materialized when they are returned.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.AccessProfiles
{
    public interface IAccessProfileRepository : IRepositoryForLockingplan<AccessProfile, int>
    {
        /// <summary>
        /// Loads all objects with all included properties.
        /// </summary>
        IQueryable<AccessProfile> GetAllForLockingPlanWithDetails(int lockingPlanId);

        IQueryable<AccessProfile> GetAllForLockingPlanWithMediumTimeProfile(int lockingPlanId);

        /// <summary>
        /// Loads all objects with all included properties.
        /// </summary>
        IQueryable<AccessProfile> GetAllForLockingPlanAndMediaWithDetails(int lockingPlanId, int? mediaId);

        IQueryable<AccessProfile> GetAllForLockingPlanWithStandardAndFocusDetailsForMedium(int lockingPlanId,
                                                                                           int? mediaId);

        bool IsEntityNew(AccessProfile entity);

        /// <summary>
        /// A single id still yields a query, so the caller must materialize it, for example with
        /// FirstOrDefault, which gives null when no row matches.
        /// </summary>
        IQueryable<AccessProfile> GetAccessProfileWithDetails(int accessProfileId);

        /// <summary>
        /// The element type is nested in the AccessProfileRepository class, so this interface
        /// depends on that concrete type.
        /// </summary>
        List<AccessProfileRepository.AccessProfileWithAllowedComponent> GetAllAccessProfilesWithAllowedComponents(
            int lockingPlanId);

        /// <summary>
        /// Returns only ids, already materialized, rather than profiles or a query.
        /// </summary>
        List<int> GetAllowedMediaIds(int accessProfileId);

        IQueryable<AccessProfile> GetAccessProfileWithAssignedMedia(int accessProfileId);
        IQueryable<AccessProfile> GetAccessProfile(int accessProfileId);
        /// <summary>
        /// mediaId is nullable here, as in the other two media-filtered queries, so a call may pass
        /// null.
        /// </summary>
        IQueryable<AccessProfile> GetAllForLockingPlanForMedium(int lockingPlanId, int? mediaId);
        IQueryable<AccessProfile> GetAllForLockingPlan(int lockingPlannId);
    }
}
