/*
 * Appends captured property-change records to a per-type store, but only when the caller commits.
 * ChangeTracker builds this object with a reference to its own dictionary and a snapshot of
 * grouped changes, so Commit writes straight into the tracker's store.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ChangeModifier : IChangeModifier
    {
        private readonly IDictionary<Type, IList<ModifiedEntity>> modifiedEntities;

        private readonly IGrouping<Type, Tuple<Type, ModifiedEntity>>[] groupedModifications;

        public ChangeModifier(IDictionary<Type, IList<ModifiedEntity>> modifiedEntities, IGrouping<Type, Tuple<Type, ModifiedEntity>>[] groupedModifications)
        {
            this.modifiedEntities = modifiedEntities;
            this.groupedModifications = groupedModifications;
        }

        public void Commit(params Type[] filterTypes)
        {
            foreach (var grouping in this.groupedModifications)
            {
                // An empty filter commits every group. Otherwise, groups whose entity type is not
                // listed are skipped and their records are discarded.
                if (filterTypes.Any() && !filterTypes.Contains(grouping.Key))
                {
                    continue;
                }

                // The list is created the first time a type is seen. Later commits append to it,
                // so repeated commits accumulate records and never remove duplicates.
                if (!this.modifiedEntities.ContainsKey(grouping.Key))
                {
                    this.modifiedEntities[grouping.Key] = new List<ModifiedEntity>();
                }

                var query = this.modifiedEntities[grouping.Key];

                foreach (var item in grouping)
                {
                    query.Add(item.Item2);
                }
            }
        }
    }
}
