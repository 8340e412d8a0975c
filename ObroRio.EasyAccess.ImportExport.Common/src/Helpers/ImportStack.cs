/*
 * Collects imported entities grouped by their runtime type, each tagged with the id it had in the
 * import source, and finds them again by type and that id. Entries are never removed, and several
 * entries may share one id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public class ImportStack<TEntity>
        where TEntity : class, IEntity<int>
    {
        private readonly Dictionary<Type, List<ImportEntity<TEntity>>> importedEntities =
            new Dictionary<Type, List<ImportEntity<TEntity>>>();

        /// <summary>
        /// Items with ImportId 0 are skipped. The group key is Entity.GetType(), not TEntity, so a
        /// derived entity lands in the list for its own concrete type.
        /// </summary>
        public void AddImportedEntity(ImportEntity<TEntity> importEntity)
        {
            if (importEntity.ImportId == 0)
            {
                return;
            }

            var entityType = importEntity.Entity.GetType();
            if (!importedEntities.ContainsKey(entityType))
            {
                importedEntities.Add(entityType, new List<ImportEntity<TEntity>>());
            }

            importedEntities[entityType].Add(importEntity);
        }

        public void AddEntity(int importId, TEntity entity)
        {
            var item = new ImportEntity<TEntity>();
            item.Entity = entity;
            item.ImportId = importId;

            AddImportedEntity(item);
        }

        /// <summary>
        /// Returns null for an unknown type or id. When ids repeat, the first entry added wins.
        /// </summary>
        public ImportEntity<TEntity> GetEntityByTypeAndImportId(Type entityType, int id)
        {
            if (!importedEntities.ContainsKey(entityType))
            {
                return null;
            }

            return importedEntities[entityType].FirstOrDefault(ie => ie.ImportId == id);
        }
    }
}
