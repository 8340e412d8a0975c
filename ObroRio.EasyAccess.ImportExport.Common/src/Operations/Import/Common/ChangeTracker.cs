/*
 * Records, for each entity type, which properties an import changed, as old/new value pairs tagged
 * with the entity id. GetModifier snapshots the Entity Framework context's pending modifications
 * into a ChangeModifier that shares this tracker's dictionary. The snapshot must be taken before
 * SaveChanges, which resets entry states, and then committed after the save.
 * GetAllModifiedEntities reads back what has been committed for one type.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
    using ObroRio.EasyAccess.Data.Model;

    public class ChangeTracker : IChangeTracker
    {
        /// <summary>
        /// Keyed by the exact runtime type of each entity. Entries are only ever added for the
        /// lifetime of the tracker.
        /// </summary>
        private readonly IDictionary<Type, IList<ModifiedEntity>> modifiedEntities = new Dictionary<Type, IList<ModifiedEntity>>();

        public ModifiedEntity[] GetAllModifiedEntities<TEntity>()
            where TEntity : class
        {
            // Returns a copy of the stored list. A type that has never been committed yields an
            // empty array rather than null.
            var query = this.modifiedEntities.ContainsKey(typeof(TEntity)) ? this.modifiedEntities[typeof(TEntity)].ToArray() : null;

            return query ?? new ModifiedEntity[0];
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Reviewed. Suppression is OK here.")]
        public IChangeModifier GetModifier(IImportUnitOfWork uow)
        {
            // ToArray forces evaluation here, so original and current values are read before the
            // save accepts them. Deleted entries and entries with no modified property are
            // dropped. Ids of type int or long are widened to long, and other entities get -1; for
            // example, an IEntity<int> with Id 7 is recorded as 7. Grouping uses GetType(), so a
            // derived type is stored under its own key and won't be found through a base type.
            var groupedModifications = (from entry
                                                            in uow.Context.ChangeTracker.Entries()
                                        where entry.State != EntityState.Deleted
                                        let modifiedProperties = entry.CurrentValues.PropertyNames.Where(
                                            p => entry.Property(p).IsModified).Select(entry.Property)
                                        let entityId = entry.Entity is IEntity<int>
                                                           ? (entry.Entity as IEntity<int>).Id
                                                           : (entry.Entity is IEntity<long> ? (entry.Entity as IEntity<long>).Id : -1L)
                                        where modifiedProperties.Any()
                                        select
                                            Tuple.Create(
                                                entry.Entity.GetType(),
                                                                     new ModifiedEntity(
                                                                         entityId,
                                                                         modifiedProperties.Select(
                                                                             p => new ModifiedEntityChange(p.Name, p.OriginalValue, p.CurrentValue))
                                                                                      .ToArray()))
                into g
                group g by g.Item1).ToArray();

            return new ChangeModifier(this.modifiedEntities, groupedModifications);
        }
    }
}
