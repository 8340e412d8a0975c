using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.ReadStore.Components.Common
{
    /// <summary>
    /// Shared base for the mass-edit and lost-medium queries; subclasses add the per-product
    /// component and media lookups.
    /// </summary>
    public abstract class MassEditQuery : IMassEditQuery
    {
        /// <summary>
        /// Filled once per process by the static constructor and never modified afterwards.
        /// </summary>
        private static readonly Dictionary<int, string> PreloadedFreepassModes;

        protected IUnitOfWorkFactory UowFactory { get; private set; }

        /// <summary>
        /// Runs once before first use; a failure here makes every member of this type unusable.
        /// </summary>
        static MassEditQuery()
        {
            PreloadedFreepassModes = StaticTableHelper.GetTableIdToNameMapping(typeof(FreepassMode));

        }

        protected MassEditQuery(IUnitOfWorkFactory unitOfWorkFactory)
        {
            UowFactory = unitOfWorkFactory;
        }

        /// <summary>
        /// Returns a fresh copy so callers can edit their dictionary without changing the shared
        /// cache.
        /// </summary>
        public Dictionary<int, string> GetFreepassModes()
        {
            return PreloadedFreepassModes.ToDictionary((entry) => entry.Key, (entry) => entry.Value);
        }

        public IEnumerable<Calendar> GetAllCalendars(int lockingPlanId)
        {
            // ToArray runs the query before the unit of work is disposed; returning the bare
            // IQueryable would fail once the context is gone.
            using (var uow = UowFactory.Create())
            {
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
    }
}
