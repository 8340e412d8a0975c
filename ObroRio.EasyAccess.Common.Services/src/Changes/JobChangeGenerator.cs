/*
 * Turns a batch of job modifications into EntityChange records, one for each entity a modification
 * affects. For each modified input it asks the handler manager for the handler matching the entity
 * type and path. It takes the group id from a ChangeGroupGenerator built over the whole batch, and
 * asks the handler which media, components, UIU devices and VNT devices are affected.
 */
namespace ObroRio.EasyAccess.Common.Services.Changes
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using ObroRio.EasyAccess.Data.Model.Jobs;

    public class JobChangeGenerator : IJobChangeGenerator
    {
        private readonly IChangeHandlerManager changeHandlerManager;

        public JobChangeGenerator(IChangeHandlerManager changeHandlerManager)
        {
            this.changeHandlerManager = changeHandlerManager;
        }

        /// <summary>
        /// The batch is enumerated twice, once inside ChangeGroupGenerator and once by the loop
        /// below. Group lookup matches by Equals, so the sequence must yield the same modification
        /// objects each time. A null batch throws ArgumentNullException from the generator before
        /// the loop starts.
        /// </summary>
        public IEnumerable<EntityChange> GenerateChanges(
            IEnumerable<IJobModification> modifications,
            string username,
            int lockingPlanId,
            DateTime timeStamp)
        {
            var changes = new List<EntityChange>();

            // Determine which model changes are atomic (UIU component)
            // And therefore have the same ChangeGroupId.
            var groupGen = new ChangeGroupGenerator(modifications);
            
            foreach (IJobModification modification in modifications)
            {
                if (modification.IsModified)
                {
                    // For each property change find corresponding handlers.
                    // Handler tells us what to do with it and what parts of data model are afected.
                    IChangeHandler changeHnd = this.changeHandlerManager.GetChangeHandler(
                        modification.ModifiedEntityType,
                        modification.Path);

                    // Get change group id for the modification.
                    Guid groupId = groupGen.GetGroupId(modification);

                    // Remember what was changed WHERE so it is possible to easily reject
                    // it later on.
                    var locDt = changeHnd.GetAffectedEntities(modification);
                    // A modification affecting two media and one component yields three
                    // EntityChange rows with the same group id, in the order media, components,
                    // UIU devices, then VNT devices. If the handler reports no affected entities,
                    // the modification yields no rows.
                    foreach (int mediumId in locDt.AffectedMedia)
                    {
                        EntityChange change = this.CreateEntityChange(
                            changeHnd, groupId, modification, username, timeStamp);
                        // Only one of the four target ids is assigned per row, and every row gets
                        // the same locking plan id.
                        change.MediumId = mediumId;
                        change.LockingplanId = lockingPlanId;
                        changes.Add(change);
                    }

                    foreach (int componentId in locDt.AffectedComponents)
                    {
                        EntityChange change = this.CreateEntityChange(
                            changeHnd, groupId, modification, username, timeStamp);
                        change.ElectronicComponentId = componentId;
                        change.LockingplanId = lockingPlanId;
                        changes.Add(change);
                    }

                    foreach (int uiuId in locDt.AffectedUiuDevices)
                    {
                        EntityChange change = this.CreateEntityChange(
                            changeHnd, groupId, modification, username, timeStamp);
                        change.UiuDeviceId = uiuId;
                        change.LockingplanId = lockingPlanId;
                        changes.Add(change);
                    }

                    foreach (int vntDeviceId in locDt.AffectedVntDevices)
                    {
                        EntityChange change = this.CreateEntityChange(
                            changeHnd, groupId, modification, username, timeStamp);
                        change.VntDeviceId = vntDeviceId;
                        change.LockingplanId = lockingPlanId;
                        changes.Add(change);
                    }
                }
            }

            return changes;
        }

        /// <summary>
        /// Builds the fields common to all rows of one modification. InvariantCulture keeps the
        /// stored original and new values independent of the server's culture, so a decimal, for
        /// example, is always written with a point.
        /// </summary>
        private EntityChange CreateEntityChange(
            IChangeHandler handler,
            Guid groupId,
            IJobModification modification,
            string loginName,
            DateTime timeStamp)
        {
            return new EntityChange
            {
                ChangeTypeId = (int)handler.ChangeType,
                ChangeGroupId = groupId,
                OriginalValue = Convert.ToString(modification.OriginalValue, CultureInfo.InvariantCulture),
                NewValue = Convert.ToString(modification.NewValue, CultureInfo.InvariantCulture),
                EntityId = modification.ModificationEntityId,
                User = loginName,
                TimeStamp = timeStamp
            };
        }
    }
}
