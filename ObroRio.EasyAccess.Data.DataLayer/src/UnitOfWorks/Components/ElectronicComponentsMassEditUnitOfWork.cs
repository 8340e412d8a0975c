/*
 * Collects mass-edit work for electronic components and writes it when the unit of work is saved.
 * Property updates, allowed and denied media links and door-group links are built into SQL
 * commands by helper classes, and each command is handed to the base class's AddSqlCommand.
 * EntityChange rows are held in a private list instead. On save, the overridden
 * SaveChangesAfterContext lets the base class finish first, then bulk inserts the held rows
 * through SoltaTra and empties the list.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq.Expressions;

    using Common.Core.Helpers;

    using EasyAccess.Data.Model.Components;
    using EasyAccess.Data.Model.Jobs;

    using Helpers;

    using GalleTec.Utility.Core.Collections;

    public class ElectronicComponentsMassEditUnitOfWork : UnitOfWork, IElectronicComponentsMassEditUnitOfWork,
        IBulkUpdate<ElectronicComponent>, IBulkInsert<EntityChange>
    {
        /// <summary>
        /// Kept apart from the base unit of work and written only in SaveChangesAfterContext; the
        /// list is cleared after each bulk insert.
        /// </summary>
        private readonly List<EntityChange> bulkInsertEntityChanges = new List<EntityChange>();

        public ElectronicComponentsMassEditUnitOfWork(string connectionStringName) : base(connectionStringName)
        {
        }

        /// <summary>
        /// Typed entry point: PropertyHelper turns the lambda into the property name, and the
        /// string overload does the rest, so both overloads end in the same command-building path.
        /// </summary>
        public void BulkUpdate<TProperty>(Expression<Func<ElectronicComponent, TProperty>> propertyExpression,
            object newValue, IEnumerable<int> ids)
        {
            var modelPropertyName = PropertyHelper.GetPropertiesName(propertyExpression);

            BulkUpdate(modelPropertyName, newValue, ids);
        }

        public void BulkUpdate(string modelPropertyName, object newValue, IEnumerable<int> ids)
        {
            // ElectronicComponentBulkUpdate builds the commands for the property, value and ids,
            // and ForEach2 passes each one to AddSqlCommand.
            ElectronicComponentBulkUpdate.BulkUpdate(modelPropertyName, newValue, ids)
                .ForEach2(AddSqlCommand);
        }

        /* IBulkInsert Implementation Start */
        public void BulkInsert(IEnumerable<EntityChange> entities)
        {
            // List.AddRange enumerates the sequence at once, so a lazy query is evaluated here and
            // not at save time; the rows reach the database only in SaveChangesAfterContext.
            bulkInsertEntityChanges.AddRange(entities);
        }

        protected override int SaveChangesAfterContext()
        {
            // The base save runs first, and its result is returned as is, so the count does not
            // include the bulk-inserted EntityChange rows.
            var result = base.SaveChangesAfterContext();

            SoltaTra.BulkInsert(bulkInsertEntityChanges);
            // Clear is reached only after a successful insert; if BulkInsert throws, the rows stay
            // in the list for a later save.
            bulkInsertEntityChanges.Clear();

            return result;
        }

        /// <summary>
        /// The four media methods follow one pattern: a MediaBulkOperations builder makes insert or
        /// delete commands for one component and the given media ids, and each command goes to
        /// AddSqlCommand.
        /// </summary>
        public void AddToAllowedMedia(int electronicComponentId, int[] mediaIds)
        {
            MediaBulkOperations.AllowedMediaBulkInsert(electronicComponentId, mediaIds)
                .ForEach2(AddSqlCommand);
        }

        public void RemoveFromAllowedMedia(int electronicComponentId, int[] mediaIds)
        {
            MediaBulkOperations.AllowedMediaBulkDelete(electronicComponentId, mediaIds)
                .ForEach2(AddSqlCommand);
        }

        public void AddToDeniedMedia(int electronicComponentId, int[] mediaIds)
        {
            MediaBulkOperations.DeniedMediaBulkInsert(electronicComponentId, mediaIds)
                .ForEach2(AddSqlCommand);
        }

        public void RemoveFromDeniedMedia(int electronicComponentId, int[] mediaIds)
        {
            MediaBulkOperations.DeniedMediaBulkDelete(electronicComponentId, mediaIds)
                .ForEach2(AddSqlCommand);
        }

        /* IAssignedDoorGroupsUnitOfWork Implementation Start */
        public void AddDoorGroupsToComponent(int electronicComponentId, int[] doorGroupIds)
        {
            // The door-group pair works like the media methods, with DoorGroupsBulkOperations
            // building the commands for one component.
            DoorGroupsBulkOperations.DoorGroupsBulkInsert(electronicComponentId, doorGroupIds)
                .ForEach2(AddSqlCommand);
        }

        public void RemoveDoorGroupsFromComponent(int electronicComponentId, int[] doorGroupIds)
        {
            DoorGroupsBulkOperations.DoorGroupsBulkDelete(electronicComponentId, doorGroupIds)
                .ForEach2(AddSqlCommand);
        }
    }
}
