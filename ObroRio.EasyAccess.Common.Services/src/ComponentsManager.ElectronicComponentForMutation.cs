/*
 * Loads one electronic component for editing. The search is limited to the locking plan that
 * UserManager reports as current, so an id from another plan is not found.
 * GetElectronicComponentForMutationFull chooses which related collections to return based on the
 * philosophy. GetElectronicComponent returns only the component itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.ReadStore;
using System.Data.Entity;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Common.Services
{
    public partial class ComponentsManager : IComponentsManager, ITimeProfileManager, ITimeZoneManager
    {
        /// <summary>
        /// Returns a five-item tuple: the component, denied media, allowed media, time zones and
        /// calendar details. Which items are filled depends on the philosophy. The Standard and
        /// Focus branches call First, so they throw if no matching component exists in the current
        /// locking plan. Any other philosophy uses FirstOrDefault and returns a null component
        /// instead.
        /// </summary>
        public Tuple<ElectronicComponent, IEnumerable<ElectronicMediumBase>, IEnumerable<StandardUseElectronicMedium>, IEnumerable<TimeZone>, IEnumerable<Data.Model.Calendars.CalendarDetail>> GetElectronicComponentForMutationFull(int electronicComponentId, Philosophy philosophy)
        {
            // The projection into an anonymous type loads the related collections in the same
            // query as the component. Allowed media come from the first access profile whose owner
            // type is Component. If the component has no time profile or calendar, the matching
            // item may come back null.
            if (philosophy == Philosophy.Standard)
            {
                var items = ComponentsRepository
                    .AllElectronicComponentForLockingPlanIncluding(UserManager.GetCurrentLockingplanId())
                    .Where(c => c.Id == electronicComponentId)
                    .Select(ec => new
                    {
                        component = ec,
                        Media = ec.AllowedAccessProfiles.FirstOrDefault(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component).AssignedMedia,
                        TimeProfile = ec.TimeProfile.TimeZones,
                        CalendarDetails = ec.Calendar.Details
                    })
                    .First();
                // Standard returns no denied media, so the second item is always null here.
                return new Tuple<ElectronicComponent, IEnumerable<ElectronicMediumBase>, IEnumerable<StandardUseElectronicMedium>, IEnumerable<TimeZone>, IEnumerable<Data.Model.Calendars.CalendarDetail>>(
                    items.component,
                    null,
                    items.Media,
                    items.TimeProfile,
                    items.CalendarDetails);
            }
            // Focus differs from Standard only by also filling the second tuple item.
            if (philosophy == Philosophy.Focus)
            {
                // Same query as the Standard branch plus DeniedMedia. Only the first access profile
                // with OwnerTypeId 2 supplies the allowed media; if none exists the projection
                // yields null for AllowedMedia.
                var items = ComponentsRepository
                    .AllElectronicComponentForLockingPlanIncluding(UserManager.GetCurrentLockingplanId())
                    .Where(c => c.Id == electronicComponentId)
                    .Select(ec => new
                    {
                        component = ec,
                        BlackList = ec.DeniedMedia,
                        AllowedMedia = ec.AllowedAccessProfiles.FirstOrDefault(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component).AssignedMedia,
                        TimeProfile = ec.TimeProfile.TimeZones,
                        CalendarDetails = ec.Calendar.Details
                    })
                    .First();
                // The denied media go into Item2 and the allowed media into Item3. Swapping them
                // would swap blacklist and whitelist for callers.
                return new Tuple<ElectronicComponent, IEnumerable<ElectronicMediumBase>, IEnumerable<StandardUseElectronicMedium>, IEnumerable<TimeZone>, IEnumerable<Data.Model.Calendars.CalendarDetail>>(
                    items.component,
                    items.BlackList,
                    items.AllowedMedia,
                    items.TimeProfile,
                    items.CalendarDetails);
            }
            // For any other philosophy, the related data is eagerly loaded onto the component
            // itself through Include, including DoorGroups, which no other branch loads. All four
            // collection items are null, so that data is reachable only through the component's
            // navigation properties.
            return new Tuple<ElectronicComponent, IEnumerable<ElectronicMediumBase>, IEnumerable<StandardUseElectronicMedium>, IEnumerable<TimeZone>, IEnumerable<Data.Model.Calendars.CalendarDetail>>(
                ComponentsRepository.AllElectronicComponentForLockingPlanIncluding(
                   UserManager.GetCurrentLockingplanId())
                   .Include(c => c.DeniedMedia)
                   .Include(c => c.TimeProfile.TimeZones)
                   .Include(c => c.Calendar.Details)
                   .Include(c => c.DoorGroups)
                   .FirstOrDefault(ec => ec.Id == electronicComponentId),
               null,
               null,
               null,
               null);
        }

        /// <summary>
        /// Returns null when the id is not in the current locking plan. It loads no related data
        /// beyond what the repository query includes.
        /// </summary>
        public ElectronicComponent GetElectronicComponent(int electronicComponentId)
        {
            return ComponentsRepository.AllElectronicComponentForLockingPlanIncluding(UserManager.GetCurrentLockingplanId())
                .FirstOrDefault(ec => ec.Id == electronicComponentId);
        }
    }
}
