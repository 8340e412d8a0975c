/*
 * Reads electronic components of a locking plan for time-profile handling, pairs them with their
 * entry points, and passes updates, validation and lookups through to repositories. Most methods
 * take the locking plan from UserManager.GetCurrentLockingplanId and call ToList, so callers get
 * in-memory lists. Time-profile selection builds on one queryable: components with
 * FreepassTimeProfileEnabled, matched either by ComponentTimeProfileId or, for a null id, by a
 * missing TimeProfile. The affected-ids method joins that selection with unfinished component
 * changes whose original value is the profile id.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;

namespace ObroRio.EasyAccess.Common.Services
{
    public partial class ComponentsManager : IComponentsManager, ITimeProfileManager, ITimeZoneManager
    {
        /// <summary>
        /// Gets all electronic components with relationships.
        /// </summary>
        public IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllElectronicComponentsWithDeniedMediaWithEntryPointsByComponentsIds(int[] electronicComponentIds)
        {            
            // A null or empty id array returns an empty array without querying any repository.
            if (electronicComponentIds == null || electronicComponentIds.Length == 0) return new Tuple<ElectronicComponent, EntryPoint>[0];

            var lockingplanId = UserManager.GetCurrentLockingplanId();
            // The component query is run with ToList before the join, so the join runs in memory
            // against the plan's entry points. The group join plus DefaultIfEmpty acts as a left
            // outer join: a component with no entry point yields one tuple with a null EntryPoint,
            // and a component with two entry points yields two tuples.
            var query = from elc in ComponentsRepository.AllElectronicComponentForLockingPlanIncluding(lockingplanId, ec => ec.DeniedMedia).Where(ec => electronicComponentIds.Contains(ec.Id)).ToList()
                        join ep in
                            EntryPointRepository.AllForLockingplanIncluding(lockingplanId, ep => ep.ElectronicComponent)
                            on elc.Id equals ep.ElectronicComponentId into epGroup
                        select new { elc, epGroup } into a                        
                        from item in a.epGroup.DefaultIfEmpty()
                        select new { ElectronicComponent = a.elc, EntryPoint = item };

            // Turns the anonymous pairs into tuples and returns a fully built list.
            return query.ToList().Select(item => new Tuple<ElectronicComponent, EntryPoint>(item.ElectronicComponent, item.EntryPoint)).ToList();
        }

        /// <summary>
        /// Gets all electronic components for time profile in current lockingplan. 
        /// </summary>
        private IQueryable<ElectronicComponent> GetAllElectronicComponentsForTimeProfileQueryable(int? timeProfileId)
        {
            // The result stays an IQueryable, so both filters and any later Select go to the
            // database as one query. A null timeProfileId matches components whose TimeProfile is
            // null; otherwise it matches on ComponentTimeProfileId.
            return FilterElectronicComponentSForComponentsTimeProfile(this.ElectronicComponentRepository.AllForLockingplan(UserManager.GetCurrentLockingplanId()))
                                .Where(ec => (timeProfileId == null ? ec.TimeProfile == null : ec.ComponentTimeProfileId == timeProfileId));
        }


        /// <summary>
        /// Filters electronic component for components time profile; Means that each filtered electronic component will be selectable/deselectable by user. 
        /// </summary>
        private IQueryable<ElectronicComponent> FilterElectronicComponentSForComponentsTimeProfile(IQueryable<ElectronicComponent> electronicComponentQuery)
        {
            // Only components with FreepassTimeProfileEnabled pass; both time-profile lookups and
            // the revert ids share this rule.
            return electronicComponentQuery
                            .Where(ec => ec.FreepassTimeProfileEnabled);
        }

        /// <summary>
        /// Runs the shared time-profile query and returns the matching components as a list.
        /// </summary>
        public IEnumerable<ElectronicComponent> GetAllElectronicComponentsForTimeProfile(int? timeProfileId)
        {        
            return GetAllElectronicComponentsForTimeProfileQueryable(timeProfileId)
                            .ToList();
        }

        public void LoadRelatedAccessProfileForMassEdit(ElectronicComponent ec)
        {
             // Selects component-owned access profiles (OwnerTypeId Component) whose
             // AllowedComponents include the given component, eagerly loading allowed components
             // and assigned media.
             AccessProfileRepository.AllForLockingplanIncluding(
             UserManager.GetCurrentLockingplanId(),
             a => a.AllowedComponents,
             a => a.AssignedMedia)
             .Where(a => a.OwnerTypeId == AccessProfileOwnerType.Component && a.AllowedComponents.Any(c => c.Id == ec.Id)).ToList();
        }

        /// <summary>
        /// Gets all affected electronic components when switching time profile (union of 1st and 2nd point):
        ///
        /// 1) electronic components that use time profile
        /// 2) electronic components where time profile electronic component attribute was recently updated. 
        /// </summary>
        public IEnumerable<int> GetAffectedElectronicComponentsIdForTimeProfile(int timeProfileId)
        {
            // Ids of components that currently have this profile set, read through the shared
            // freepass filter.
            var turningModesElementIds = GetAllElectronicComponentsForTimeProfileQueryable(timeProfileId).Select(ec => ec.Id).ToArray();
            // Invariant culture keeps the string in plain digits, e.g. 1234 becomes "1234" with no
            // group separator, so it can equal the trimmed OriginalValue.
            var timeProfileIdStr = timeProfileId.ToString(CultureInfo.InvariantCulture);

            var lockingPlanId = UserManager.GetCurrentLockingplanId();

            // Unfinished electronic-component changes of type Component_TimeProfile whose original
            // value is this profile, i.e. components leaving the profile whose change is still
            // open; changes without a component id are skipped.
            var timeProfileChangesElementIds =
            entityChangesRepository
                                .AllUnfinishedForLockingPlan(lockingPlanId, JobType.ElectronicComponent)
                                .Where(c => c.ChangeTypeId == (int)ChangeType.Component_TimeProfile && c.OriginalValue.Trim() == timeProfileIdStr && c.ElectronicComponentId.HasValue)
                                .Select(c => c.ElectronicComponentId.Value).ToArray();

            // Union drops duplicates, so {3, 5} and {5, 8} give 3, 5, 8; it is evaluated lazily
            // over the two arrays.
            return turningModesElementIds.Union(timeProfileChangesElementIds);
        }

        /// <summary>
        /// Gets all affected electronic components IDs when switching time profile (where electronic component has set given time profile and has freepass time profile enabled).
        /// </summary>
        public IEnumerable<int> GetAllElectronicComponentsIdForTimeProfileForRevert(int? timeProfileId)
        {
            // All freepass-enabled components of the plan are loaded first, and the time-profile
            // match then runs in memory rather than in the database query.
            return FilterElectronicComponentSForComponentsTimeProfile(this.ElectronicComponentRepository.AllForLockingplan(UserManager.GetCurrentLockingplanId()))
                                     .ToList()
                                     .Where(ec =>
                                                timeProfileId.HasValue ? ec.ComponentTimeProfileId == timeProfileId
                                                                         : ec.TimeProfile == null) /* Filtering for component models with given time profile */
                                     .Select(ec => ec.Id)
                                     .ToList();
        }


        /// <summary>
        /// Gets all electronic components with entry points for component time profile filtering.
        /// </summary>
        public IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetAllElectronicComponentsWithEntryPointsForComponentTimeProfile(int componentTimeProfileId)
        {
            var lockingplanId = UserManager.GetCurrentLockingplanId();
            // Only components with this ComponentTimeProfileId are loaded. Entry points are
            // limited to those with an electronic component and loaded with their hierarchy up to
            // three parent levels and their mechanical component with its concept position. The
            // same left outer join keeps components that have no entry point, pairing them with
            // null.
            var query = from elc in this.ElectronicComponentRepository.AllForLockingplanIncluding(lockingplanId).Where(ec => ec.ComponentTimeProfileId == componentTimeProfileId).ToList()
                        join ep in
                            EntryPointRepository.AllForLockingplanIncluding(
                              lockingplanId,
                              ep => ep.Hierarchy.Parent.Parent.Parent,
                              ep => ep.MechanicalComponent,
                              ep => ep.MechanicalComponent.ConceptPosition,
                              ep => ep.ElectronicComponent
                            ).Where(ep => ep.ElectronicComponentId != null).ToList()
                            on elc.Id equals ep.ElectronicComponentId into epGroup
                        select new { elc, epGroup } into a
                        from item in a.epGroup.DefaultIfEmpty()                        
                        select new Tuple<ElectronicComponent, EntryPoint>(a.elc, item);

            return query.ToList();
        }

        public void UpdateElectronicComponent(ElectronicComponent entity)
        {
            // Passes the entity to the repository's InsertOrUpdate; no save happens in this
            // method.
            this.ElectronicComponentRepository.InsertOrUpdate(entity);
        }

        public ValidationResult<ElectronicComponent> ValidateElectronicComponentProperty(ElectronicComponent entity, Expression<Func<ElectronicComponent, object>> propertyDescriptor)
        {
            // Validates the single property chosen by the expression, using the repository's
            // validation.
            return this.ElectronicComponentRepository.ValidateProperty(entity, propertyDescriptor);
        }
        
        /// <summary>
        /// Gets all concept positions available in the given lockingPlan.
        /// </summary>
        public IEnumerable<ConceptPosition> GetConceptPositionsInCurrentLockingPlan(int lockingplanId)
        {
            // Uses the given lockingplanId, not the current user's plan, and AsNoTracking, so the
            // returned positions are not tracked by the context.
            return this.conceptPositionRepository.AllForLockingplan(lockingplanId).AsNoTracking().ToList();
        }

        /// <summary>
        ///  Gets all mechanicalComponents in lockingPlan.
        /// </summary>
        public IEnumerable<MechanicalComponent> GetAllMechanicalComponentsForLockingPlan(int lockingplanId)
        {
            // Loads each mechanical component with its ConceptPosition so callers can read it
            // without another query.
            return ComponentsRepository.AllMechanicalComponentsForLockingPlanIncluding(lockingplanId, m => m.ConceptPosition)
                                                  .ToList();
        }

    }
}
