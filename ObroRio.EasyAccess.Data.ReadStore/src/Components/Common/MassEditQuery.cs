/*
 * Base class for mass-edit queries. It serves freepass mode names from a table read once per type
 * and loads a plan's calendars and component time profiles. A subclass calls
 * PreFilteredElectronicComponents to get an unexecuted query for the plan's components and narrows
 * it. It then passes that query, with the same unit of work, to Query, which joins entry points
 * and denied media and runs it.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.ReadStore.Components.Common
{
    public abstract class MassEditQuery : IMassEditQuery
    {
        /// <summary>
        /// Filled once by the static constructor and shared by every instance; it is never returned
        /// directly.
        /// </summary>
        private static readonly Dictionary<int, string> PreloadedFreepassModes;

        protected IUnitOfWorkFactory UowFactory { get; private set; }

        static MassEditQuery()
        {
            PreloadedFreepassModes = StaticTableHelper.GetTableIdToNameMapping(typeof(FreepassMode));

        }

        protected MassEditQuery(IUnitOfWorkFactory unitOfWorkFactory)
        {
            UowFactory = unitOfWorkFactory;
        }

        public Dictionary<int, string> GetFreepassModes()
        {
            // Returns a new dictionary on each call, so a caller that changes it leaves the shared
            // table untouched.
            return PreloadedFreepassModes.ToDictionary((entry) => entry.Key, (entry) => entry.Value);
        }

        public IEnumerable<Calendar> GetAllCalendars(int lockingPlanId)
        {
            using (var uow = UowFactory.Create())
            {
                // ToArray runs the query while the unit of work is still open; a plan id with no
                // calendars gives an empty array.
                return uow.Context.Calendars.Where(c => c.LockingplanId == lockingPlanId).ToArray();
            }
        }

        public IEnumerable<ComponentTimeProfile> GetAllComponentTimeProfiles(int lockingPlanId)
        {
            using (var uow = UowFactory.Create())
            {
                return uow.Context.ComponentTimeProfiles.Where(c => c.LockingplanId == lockingPlanId).ToArray();
            }
        }
    
        /// <summary>
        /// The electronic components of a locking plan.
        /// </summary>
        protected static IQueryable<ElectronicComponent> PreFilteredElectronicComponents(IUnitOfWork uow, int lockingPlanId)
        {
            // Nothing runs here; the query executes only when Query or another caller enumerates
            // it.
            return uow.Context.ElectronicComponents.Where(ec => ec.LockingplanId == lockingPlanId);
        }

        /// <summary>
        /// Loads the given components with their entry point (null when they have none) and the
        /// media they deny; one row per component and entry point.
        /// </summary>
        protected static IEnumerable<ComponentRow> Query(IUnitOfWork uow, IQueryable<ElectronicComponent> components)
        {
            // The first ToList runs one database query, and the rows are then copied into
            // ComponentRow objects in memory. A component with no entry point gives one row with
            // EntryPoint null.
            return (from ec in components
                    join ep in uow.Context.EntryPoints on (int?)ec.Id equals ep.ElectronicComponentId into eps
                    from ep in eps.DefaultIfEmpty()
                    select new { ElectronicComponent = ec, EntryPoint = ep, ec.DeniedMedia })
                .ToList()
                .Select(r => new ComponentRow { ElectronicComponent = r.ElectronicComponent, EntryPoint = r.EntryPoint, DeniedMedia = r.DeniedMedia })
                .ToList();
        }

        /// <summary>
        /// A component as <see cref="Query"/> loads it.
        /// </summary>
        protected class ComponentRow
        {
            public ElectronicComponent ElectronicComponent { get; set; }

            public EntryPoint EntryPoint { get; set; }

            public IEnumerable<Model.Media.ElectronicMediumBase> DeniedMedia { get; set; }
        }
}
}
