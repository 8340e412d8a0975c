/*
 * Carries data between import steps in memory. Three name-keyed maps link a time profile or
 * calendar name to lists of ids, and two lists hold id pairs for new components and new media. An
 * add appends under a name instead of replacing what is there, and a get returns a copy, so
 * callers cannot change the stored lists. Nothing is ever removed, so the collections only grow
 * while the instance lives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    /// <summary>
    /// What one import step leaves for the later steps of the same import: ids of new entities and
    /// the profiles and calendars they still have to be linked to by name.
    /// </summary>
    public class SharedContext : ISharedContext
    {
        /// <summary>
        /// Keys use the default case-sensitive ordinal string comparison, so names that differ only
        /// in case are separate entries.
        /// </summary>
        private readonly Dictionary<string, List<int>> mediumAccessProfileIdsByTimeProfile = new Dictionary<string, List<int>>();
        private readonly Dictionary<string, List<int>> componentIdsByTimeProfile = new Dictionary<string, List<int>>();
        private readonly Dictionary<string, List<int>> componentIdsByCalendar = new Dictionary<string, List<int>>();
        /// <summary>
        /// Pairs of ints whose meaning the callers define; they keep insertion order and duplicates
        /// stay.
        /// </summary>
        private readonly List<Tuple<int, int>> newComponentIds = new List<Tuple<int, int>>();
        private readonly List<Tuple<int, int>> newMediaIds = new List<Tuple<int, int>>();

        public SharedContext(ImportEntityCache entityCache)
        {
            EntityCache = entityCache;
        }

        public ImportEntityCache EntityCache { get; private set; }

        public void AddMediumAccessProfileIdToTimeProfile(string timeProfileName, int[] accessProfilesIds) => Add(mediumAccessProfileIdsByTimeProfile, timeProfileName, accessProfilesIds);

        public int[] GetMediaAccessProfileIdsForTimeProfile(string timeProfileName) => Get(mediumAccessProfileIdsByTimeProfile, timeProfileName);

        public void AddComponentIdToTimeProfile(string timeProfileName, int[] componentsIds) => Add(componentIdsByTimeProfile, timeProfileName, componentsIds);

        public int[] GetComponentIdsForTimeProfile(string timeProfileName) => Get(componentIdsByTimeProfile, timeProfileName);

        public void AddComponentIdToCalendar(string calendarName, int[] componentsIds) => Add(componentIdsByCalendar, calendarName, componentsIds);

        public int[] GetComponentIdsForCalendar(string calendarName) => Get(componentIdsByCalendar, calendarName);

        /// <summary>
        /// Appends to what earlier steps added; a null array makes AddRange throw
        /// ArgumentNullException.
        /// </summary>
        public void AddNewComponentIds(Tuple<int, int>[] newComponentIds) => this.newComponentIds.AddRange(newComponentIds);

        public Tuple<int, int>[] GetNewComponentIds() => newComponentIds.ToArray();

        public void AddNewMediaIds(Tuple<int, int>[] newMediaIds) => this.newMediaIds.AddRange(newMediaIds);

        public Tuple<int, int>[] GetNewMediaIds() => newMediaIds.ToArray();

        /// <summary>
        /// Creates the list on the first use of a name, so adding {1,2} and then {3} under the same
        /// name leaves {1,2,3}. An empty array still creates the entry, and a null name throws from
        /// TryGetValue.
        /// </summary>
        private static void Add(Dictionary<string, List<int>> idsByName, string name, int[] ids)
        {
            if (!idsByName.TryGetValue(name, out var list))
            {
                idsByName[name] = list = new List<int>();
            }

            list.AddRange(ids);
        }

        private static int[] Get(Dictionary<string, List<int>> idsByName, string name)
        {
            // An unknown name gives an empty array rather than null, and a known name gives a
            // fresh copy of its list.
            return idsByName.TryGetValue(name, out var list) ? list.ToArray() : new int[0];
        }
    }
}
