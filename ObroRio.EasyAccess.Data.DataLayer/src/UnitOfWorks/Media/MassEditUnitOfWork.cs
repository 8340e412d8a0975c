/*
 * Collects mass edits of media as queued SQL commands rather than tracked entity changes. The
 * commands are built by MediumBulkUpdate and ComponentsBulkOperations and passed one by one to the
 * inherited AddSqlCommand. Denied-component changes and bulk-insert entity changes are held back
 * instead and build up between saves. SaveChangesAfterContext turns them into work: it queues deny
 * and un-deny commands before the base save runs and sends the bulk insert after it. Both buffers
 * are emptied during each save, so callers can make any number of edit calls and then save once.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq.Expressions;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media.Helpers;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media
{
    public class MassEditUnitOfWork : UnitOfWork, IMassEditUnitOfWork
    {
        /// <summary>
        /// Entity changes waiting for the next save. BulkInsert fills the list and
        /// SaveChangesAfterContext empties it after the base save.
        /// </summary>
        private readonly List<EntityChange> bulkInsertEntityChanges = new List<EntityChange>();
        /// <summary>
        /// Denied components added or removed since the last save. They are converted to commands
        /// and the cache is cleared in SaveChangesAfterContext.
        /// </summary>
        private readonly DeniedComponentsCache deniedComponentsCache = new DeniedComponentsCache();        

        public MassEditUnitOfWork(string connectionStringName)
            : base(connectionStringName)
        {
        }

        /// <summary>
        /// Turns a property selector such as m =&gt; m.X into its property name and passes it to
        /// the string overload.
        /// </summary>
        public void BulkUpdate<TProperty>(Expression<Func<IStandardUseElectronicMedium, TProperty>> propertyExpression, object newValue, IEnumerable<int> ids)
        {
            var propertyName = PropertyHelper.GetPropertiesName(propertyExpression);
            this.BulkUpdate(propertyName, newValue, ids);
        }

        /// <summary>
        /// Queues the update commands that MediumBulkUpdate builds for this property, value and set
        /// of ids. The changes are sent only when the unit of work is saved.
        /// </summary>
        public void BulkUpdate(string modelPropertyName, object newValue, IEnumerable<int> ids)
        {
            var commands = MediumBulkUpdate.BulkUpdate(modelPropertyName, newValue, ids);
            commands.ForEach2(this.AddSqlCommand);
        }

        /// <summary>
        /// Only buffers the changes; they are bulk inserted after the base save.
        /// </summary>
        public void BulkInsert(IEnumerable<EntityChange> entities)
        {
            this.bulkInsertEntityChanges.AddRange(entities);
        }

        protected override int SaveChangesAfterContext()
        {
            // Deny inserts and un-deny deletes are queued before base.SaveChangesAfterContext is
            // called, so they join the commands already queued by the other edit methods.
            var sqlCommands = ComponentsBulkOperations.DeniedMediaBulkInsert(this.deniedComponentsCache.GetFlatComponentsToDeny());
            sqlCommands.ForEach2(this.AddSqlCommand);
            
            var sqlCommandsToUnDeny = ComponentsBulkOperations.DeniedMediaBulkDelete(this.deniedComponentsCache.GetFlatComponentsToUnDeny());
            sqlCommandsToUnDeny.ForEach2(this.AddSqlCommand);
            // Cleared once converted, so a later save does not queue the same deny and un-deny
            // commands again.
            this.deniedComponentsCache.Clear();

            var result = base.SaveChangesAfterContext();

            // The bulk insert runs after the base save and does not affect the returned count; the
            // list is cleared afterwards, so a further save does not insert the same entities again.
            this.SoltaTra.BulkInsert(this.bulkInsertEntityChanges);           
            this.bulkInsertEntityChanges.Clear();

            return result;
        }

        public void AddComponentsToScList(int focusMediumId, int[] componentIds)
        {
            var scListComponents = ComponentsBulkOperations.ScListComponentsBulkInsert(focusMediumId, componentIds);
            scListComponents.ForEach2(this.AddSqlCommand);
        }

        public void RemoveComponentsFromScList(int focusMediumId, int[] componentIds)
        {
            var scListComponents = ComponentsBulkOperations.ScListComponentsBulkDelete(focusMediumId, componentIds);
            scListComponents.ForEach2(this.AddSqlCommand);
        }

        public void AddMediumToComponents(int standardMediumId, int[] componentIds)
        {
            var allowedMediums = ComponentsBulkOperations.AllowedMediumBulkInsert(standardMediumId, componentIds);
            allowedMediums.ForEach2(this.AddSqlCommand);
        }

        public void RemoveMediumFromComponents(int standardMediumId, int[] componentIds)
        {
            var allowedMediums = ComponentsBulkOperations.AllowedMediumBulkDelete(standardMediumId, componentIds);
            allowedMediums.ForEach2(this.AddSqlCommand);
        }

        /// <summary>
        /// timeProfileId may be null and is passed unchanged to MediumBulkUpdate together with the
        /// media ids.
        /// </summary>
        public void SetTimeProfileToMedia(int? timeProfileId, int[] mediaIds)
        {
            var updateCommands = MediumBulkUpdate.BulkUpdateTimeProfile(timeProfileId, mediaIds);
            updateCommands.ForEach2(this.AddSqlCommand);
        }

        /// <summary>
        /// Unlike the other edit methods, this queues no SQL right away; the cache is read at save
        /// time.
        /// </summary>
        public void AddToDeniedComponents(int mediumId, int[] componentIds)
        {
            this.deniedComponentsCache.AddDeniedComponents(mediumId, componentIds);
        }

        public void RemoveFromDeniedComponents(int mediumId, int[] componentIds)
        {
            this.deniedComponentsCache.RemoveDeniedComponents(mediumId, componentIds);
        }

        public void AddAccessProfilesToMedium(int focusProMediumId, int[] accessProfileIds)
        {
            var accessProfiles = MediumBulkUpdate.AccessProfilesBulkInsert(focusProMediumId, accessProfileIds);
            accessProfiles.ForEach2(this.AddSqlCommand);
        }

        public void RemoveAccessProfilesFromMedium(int focusProMediumId, int[] accessProfileIds)
        {
            var accessProfiles = MediumBulkUpdate.AccessProfilesBulkDelete(focusProMediumId, accessProfileIds);
            accessProfiles.ForEach2(this.AddSqlCommand);
        }
    }
}
