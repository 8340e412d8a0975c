/*
 * Imports the entity changes and job transfers of a locking plan from XML. Each import id they
 * carry is replaced with the database id of the matching record from EntityCache. All entity
 * changes are saved in one batch and cached by import id, and a second save then links reverted
 * changes. The job transfers that follow look up those cached changes to build relation rows. Each
 * transfer is saved alone so its Id can fill those rows, which are bulk-inserted together at the
 * end; a failing element is reported through Register and the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Import;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Jobs;


namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    /// <summary>
    /// EntityCache maps import ids to saved records. Here only entity changes and job transfers are
    /// added to it; media, components, devices, profiles, door groups and calendars are only read
    /// from it.
    /// </summary>
    internal class JobOperation : BaseOperation
    {
        public JobOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }



        protected override void Executing(XElement element)
        {
            // Entity changes must be saved and cached first, because the job transfer pass builds
            // its import-id-to-Id map from the cached changes; in the other order it would not
            // find the changes of this import.
            DeserializeAndSaveEntityChanges(element);
            DeserializeAndSaveJobTransfers(element);
        }

        /// <summary>
        /// Sets the owning record of a change from the first id present in the element, in the
        /// order medium, component, UIU device, VNT device, converting the import id to the saved
        /// record's Id. An element with none of the four ids throws, and the caller reports that
        /// change as failed.
        /// </summary>
        private void UpdateEntityChangeId(EntityChange entityChange, IEntityChangeXmlSerializer entityChangeSerializer, XElement change)
        {
            var mediumId = entityChangeSerializer.GetMediumId(change);
            var componentId = entityChangeSerializer.GetComponentId(change);
            var uiuDeviceId = entityChangeSerializer.GetUiuDeviceId(change);
            var vntDeviceId = entityChangeSerializer.GetVntDeviceId(change);

            if (mediumId.HasValue)
            {
                entityChange.MediumId = EntityCache.GetRecord<Medium>(mediumId.Value).Id;
            }
            else if (componentId.HasValue)
            {
                entityChange.ElectronicComponentId = EntityCache.GetRecord<ElectronicComponent>(componentId.Value).Id;
            }
            else if (uiuDeviceId.HasValue)
            {
                entityChange.UiuDeviceId = EntityCache.GetRecord<UiuDevice>(uiuDeviceId.Value).Id;
                // Only the device branches set EntityId here; UpdateChangeReferences remaps
                // EntityId for medium, component and other change types but has no case for
                // devices.
                entityChange.EntityId = entityChange.UiuDeviceId.Value;
            }
            else if (vntDeviceId.HasValue)
            {
                entityChange.VntDeviceId = EntityCache.GetRecord<VntDevice>(vntDeviceId.Value).Id;
                entityChange.EntityId = entityChange.VntDeviceId.Value;
            }
            else
            {
                throw new InvalidOperationException("element is invalid");
            }

        }

        /// <summary>
        /// Rewrites import ids held inside a change into database ids, choosing the record kind
        /// from the change type. Types not listed in a switch keep that part of the change as read.
        /// </summary>
        private void UpdateChangeReferences(EntityChange change)
        {
            ChangeType type = (ChangeType) change.ChangeTypeId;
            int? originalReference;
            int? newReference;
            // Both values are parsed before either switch, so the second switch works on the
            // import ids as read from the element.
            ReadChangeReference(change, out originalReference, out newReference);

            // Converts EntityId from an import id to the Id of the record kind this change type
            // belongs to.
            switch (type)
            {
                case ChangeType.Medium_AutoUpdateDateActive:
                case ChangeType.Medium_CollectBatteryStatus:
                case ChangeType.Medium_CollectEvents:
                case ChangeType.Medium_CommunicationFunction:
                case ChangeType.Medium_StartDate:
                case ChangeType.Medium_StartDateActive:
                case ChangeType.Medium_EndDate:
                case ChangeType.Medium_EndDateActive:
                case ChangeType.Medium_AutoUpdateDistance:
                case ChangeType.Medium_AccessProfiles:
                case ChangeType.Medium_FullRewrite:
                case ChangeType.Medium_MediumTimeProfile:
                case ChangeType.Medium_AllowedComponents:
                case ChangeType.Medium_FullRewriteBlocking:
                case ChangeType.Medium_DisableJobNumberReset:
                    change.EntityId = EntityCache.GetRecord<Medium>(change.EntityId).Id;
                    break;
                case ChangeType.AccessProfile_MediumTimeProfile:
                case ChangeType.AccessProfile_StartDate:
                case ChangeType.AccessProfile_StartDateActive:
                case ChangeType.AccessProfile_EndDate:
                case ChangeType.AccessProfile_EndDateActive:
                case ChangeType.AccessProfile_AllowedDoorGroups:
                case ChangeType.AccessProfile_AllowedComponents:
                case ChangeType.AccessProfile_DeniedComponents:
                case ChangeType.Component_AllowedMedia:
                    change.EntityId = EntityCache.GetRecord<AccessProfile>(change.EntityId).Id;
                    break;
                case ChangeType.Component_TransactionLimit:
                case ChangeType.Component_FunctionalStatus:
                case ChangeType.Component_StartDate:
                case ChangeType.Component_StartDateActive:
                case ChangeType.Component_EndDate:
                case ChangeType.Component_EndDateActive:
                case ChangeType.Component_FreepassMode:
                case ChangeType.Component_VisualSignaling:
                case ChangeType.Component_TimeProfile:
                case ChangeType.Component_DeniedMedia:
                case ChangeType.Component_DoorGroups:
                case ChangeType.Component_SummerTime:
                case ChangeType.Component_SoundSignaling:
                case ChangeType.Component_Calendar:
                case ChangeType.Component_FullRewrite:
                case ChangeType.Component_WriteTransactionsToMedia:
                case ChangeType.Component_WriteEnabledScToMedia:
                case ChangeType.Component_OperationModeLed:
                case ChangeType.Component_FullRewriteBlocking:
                case ChangeType.Component_BatteryOffStatus:
                case ChangeType.Component_ValidationMode:
                case ChangeType.Component_SeaNet_RecordBatteryWarnings:
                case ChangeType.Component_SeaNet_TransmitWarningsCount:
                case ChangeType.Component_SeaNet_RecordTransactions:
                case ChangeType.Component_SeaNet_TransmitTransactionsCount:
                case ChangeType.Component_SeaNet_AllowAccessOnError:
                    change.EntityId = EntityCache.GetRecord<ElectronicComponent>(change.EntityId).Id;
                    break;
                case ChangeType.DoorGroup_DoorGroupCode:
                    change.EntityId = EntityCache.GetRecord<DoorGroup>(change.EntityId).Id;
                    break;
                case ChangeType.Calendar_Details:
                    change.EntityId = EntityCache.GetRecord<Calendar>(change.EntityId).Id;
                    break;
                case ChangeType.MediumTimeProfile_TimeZones:
                    change.EntityId = EntityCache.GetRecord<MediumTimeProfile>(change.EntityId).Id;
                    break;
                case ChangeType.ComponentTimeProfile_TimeZones:
                    change.EntityId = EntityCache.GetRecord<TimeProfile>(change.EntityId).Id;
                    break;
                
            }
            // Remaps ids stored as text in OriginalValue and NewValue for the change types whose
            // values reference other records.
            switch (type)
            {
                case ChangeType.Medium_AccessProfiles:
                    // Example: OriginalValue "5" and NewValue "" give references 5 and null; if
                    // access profile import id 5 was saved with Id 81, OriginalValue becomes "81"
                    // and NewValue stays "", since SetChangeReference writes only present values.
                    // The cases below repeat this pattern per referenced kind.
                    int? op = !originalReference.HasValue ? default(int?) : EntityCache.GetRecord<AccessProfile>(originalReference.Value).Id;
                    int? np = !newReference.HasValue ? default(int?) : EntityCache.GetRecord<AccessProfile>(newReference.Value).Id;
                    SetChangeReference(change, op, np);
                    break;
                case ChangeType.AccessProfile_MediumTimeProfile:
                    int? op2 = !originalReference.HasValue ? default(int?) : EntityCache.GetRecord<MediumTimeProfile>(originalReference.Value).Id;
                    int? np2 = !newReference.HasValue ? default(int?) : EntityCache.GetRecord<MediumTimeProfile>(newReference.Value).Id;
                    SetChangeReference(change, op2, np2);
                    break;
                case ChangeType.AccessProfile_AllowedComponents:
                case ChangeType.AccessProfile_DeniedComponents:
                    int? op3 = !originalReference.HasValue ? default(int?) : EntityCache.GetRecord<ElectronicComponent>(originalReference.Value).Id;
                    int? np3 = !newReference.HasValue ? default(int?) : EntityCache.GetRecord<ElectronicComponent>(newReference.Value).Id;
                    SetChangeReference(change, op3, np3);
                    break;
                case ChangeType.Component_DeniedMedia:
                case ChangeType.Component_AllowedMedia:
                    int? op4 = !originalReference.HasValue ? default(int?) : EntityCache.GetRecord<Medium>(originalReference.Value).Id;
                    int? np4 = !newReference.HasValue ? default(int?) : EntityCache.GetRecord<Medium>(newReference.Value).Id;
                    SetChangeReference(change, op4, np4);
                    break;
                case ChangeType.Component_Calendar:
                    int? op5 = !originalReference.HasValue ? default(int?) : EntityCache.GetRecord<Calendar>(originalReference.Value).Id;
                    int? np5 = !newReference.HasValue ? default(int?) : EntityCache.GetRecord<Calendar>(newReference.Value).Id;
                    SetChangeReference(change, op5, np5);
                    break;
                case ChangeType.Component_TimeProfile:
                    int? op6 = !originalReference.HasValue ? default(int?) : EntityCache.GetRecord<TimeProfile>(originalReference.Value).Id;
                    int? np6 = !newReference.HasValue ? default(int?) : EntityCache.GetRecord<TimeProfile>(newReference.Value).Id;
                    SetChangeReference(change, op6, np6);
                    break;
                case ChangeType.AccessProfile_AllowedDoorGroups:
                case ChangeType.Component_DoorGroups:
                    int? op7 = !originalReference.HasValue ? default(int?) : EntityCache.GetRecord<DoorGroup>(originalReference.Value).Id;
                    int? np7 = !newReference.HasValue ? default(int?) : EntityCache.GetRecord<DoorGroup>(newReference.Value).Id;
                    SetChangeReference(change, op7, np7);
                    break;
                case ChangeType.UiuDevice_Component1_CylinderCode:
                case ChangeType.UiuDevice_Component2_CylinderCode:
                case ChangeType.UiuDevice_Component3_CylinderCode:
                case ChangeType.UiuDevice_Component4_CylinderCode:
                case ChangeType.UiuDevice_Component5_CylinderCode:
                case ChangeType.UiuDevice_Component6_CylinderCode:
                    // UIU cylinder code values are '|'-separated, and the third field is a
                    // component import id; only that field is replaced. For example, "3|1717|17"
                    // with 17 saved as 42 becomes "3|1717|42". An empty value becomes null. A value
                    // with fewer than three fields throws, and the change is reported as failed.
                    Func<string,string> replaceUiuId = value =>
                    {
                        if(!string.IsNullOrEmpty(value))
                        {
                            int uiuId;
                            var fields = value.Split('|');
                            // A third field that is not an integer leaves the whole value
                            // unchanged.
                            if(int.TryParse(fields[2], out uiuId))
                            {
                                fields[2] = EntityCache.GetRecord<ElectronicComponent>(uiuId).Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                return string.Join("|", fields);
                            }
                            return value;
                        }
                        return null;
                    };

                    change.OriginalValue = replaceUiuId(change.OriginalValue);
                    change.NewValue = replaceUiuId(change.NewValue);
                    break;
            }

        }

        /// <summary>
        /// Parses both values as integers without throwing; a null, empty or non-numeric value
        /// yields null, so SetChangeReference keeps such values as they are.
        /// </summary>
        private void ReadChangeReference(EntityChange change, out int? originalValue, out int? newValue)
        {
            originalValue = null;
                newValue = null;
                int value;
                if (int.TryParse(change.OriginalValue, out value))
                {
                    originalValue = value;
                }
                if (int.TryParse(change.NewValue, out value))
                {
                    newValue = value;
                }
        }


        /// <summary>
        /// Writes remapped ids back as invariant-culture text. A null argument leaves the existing
        /// string untouched, so empty or non-numeric values survive the remap.
        /// </summary>
        private void SetChangeReference(EntityChange change, int? originalValue, int? newValue)
        {
            if (originalValue.HasValue)
            {
                change.OriginalValue = originalValue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            if (newValue.HasValue)
            {
                change.NewValue = newValue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Points a job transfer at its target record: the job type decides which id the element
        /// must carry, and that import id is replaced by the saved record's Id. A missing id or an
        /// unknown type throws before the transfer is saved, and the caller counts it as failed.
        /// </summary>
        private void UpdateJobTransferEntityId(JobTransfer jobTransfer, XElement jobElement)
        {
            var jobSerializer = ResolveSerializer<IJobTransferXmlSerializer>();
            // Cases 1 to 4 select a medium, component, UIU device or VNT device target, as the
            // lookups and messages in each branch show.
            switch (jobTransfer.JobTypeId)
            {
                case 1:
                    var mediumId = jobSerializer.GetMediumId(jobElement);
                    if (!mediumId.HasValue)
                    {
                        throw new InvalidOperationException("Medium job transfer element is invalid.");
                    }

                    jobTransfer.MediumId = EntityCache.GetRecord<Medium>(mediumId.Value).Id;
                    break;
                case 2:
                    var componentId = jobSerializer.GetComponentId(jobElement);
                    if (!componentId.HasValue)
                    {
                        throw new InvalidOperationException("Component job transfer element is invalid.");
                    }

                    jobTransfer.ElectronicComponentId = EntityCache.GetRecord<ElectronicComponent>(componentId.Value).Id;
                    break;
                case 3:
                    var uiuDeviceId = jobSerializer.GetUiuDeviceId(jobElement);
                    if (!uiuDeviceId.HasValue)
                    {
                        throw new InvalidOperationException("UIU job transfer element is invalid.");
                    }

                    jobTransfer.UiuDeviceId = EntityCache.GetRecord<UiuDevice>(uiuDeviceId.Value).Id;
                    break;
                case 4:
                    var vntDeviceId = jobSerializer.GetVntDeviceId(jobElement);
                    if (!vntDeviceId.HasValue)
                    {
                        throw new InvalidOperationException("VNT job transfer element is invalid.");
                    }

                    jobTransfer.VntDeviceId = EntityCache.GetRecord<VntDevice>(vntDeviceId.Value).Id;
                    break;
                default:
                    throw new InvalidOperationException("Unsupported job transfer element.");
            }

            // Medium and component jobs may also carry one linked record. Only the first id found
            // is used, in the order device, Elm device, mutation medium, UIU device, VNT device,
            // and the rest are ignored. For other job types this block is skipped.
            if (jobTransfer.JobTypeId == JobType.Medium || jobTransfer.JobTypeId == JobType.ElectronicComponent)
            {
                // Read optional link info
                var mutationMediumId = jobSerializer.GetMutationMediumId(jobElement);
                var deviceId = jobSerializer.GetDeviceId(jobElement);
                var elmDeviceId = jobSerializer.GetElmDeviceId(jobElement);
                var uiuDeviceId = jobSerializer.GetUiuDeviceId(jobElement);
                var vntDeviceId = jobSerializer.GetVntDeviceId(jobElement);

                if (deviceId.HasValue)
                {
                    jobTransfer.DeviceId = EntityCache.GetRecord<Device>(deviceId.Value).Id;
                }
                else if (elmDeviceId.HasValue)
                {
                    jobTransfer.ElmDeviceId = EntityCache.GetRecord<ElmDevice>(elmDeviceId.Value).Id;
                }
                else if (mutationMediumId.HasValue)
                {
                    jobTransfer.MutationMediumId = EntityCache.GetRecord<Medium>(mutationMediumId.Value).Id;
                }
                else if (uiuDeviceId.HasValue)
                {
                    jobTransfer.UiuDeviceId = EntityCache.GetRecord<UiuDevice>(uiuDeviceId.Value).Id;
                }
                else if (vntDeviceId.HasValue)
                {
                    jobTransfer.VntDeviceId = EntityCache.GetRecord<VntDevice>(vntDeviceId.Value).Id;
                }
            }
        }

        /// <summary>
        /// Reads every entity change into one unit of work and saves them together, then resolves
        /// RelatedRevertedChangeId in a second unit of work. The reverted-change reference is an
        /// import id, so it can only be converted after all changes are saved and cached.
        /// </summary>
        private void DeserializeAndSaveEntityChanges(XElement element)
        {
            var entityChangeSerializer = ResolveSerializer<IEntityChangeXmlSerializer>();
            var jobTransfersElement = element.Element(entityChangeSerializer.CollectionElementName);
            if (jobTransfersElement == null)
            {
                // No entity changes imported
                return;
            }
            // Maps a change's import id to the import id of the change it reverts; filled while
            // reading and consumed by the second pass.
            Dictionary<int, int> changesRelInfo = new Dictionary<int, int>();

            // Used only to show progress as idx/total in the trace.
            var foundEntityChanges = jobTransfersElement.Elements(entityChangeSerializer.ElementName).Count();

            var idx = 0;
            List<Tuple<int,EntityChange>> tupleList = new List<Tuple<int, EntityChange>>();

            using (var unitOfWork = CreateUnitOfWork())
            {
                // With AutoDetectChangesEnabled off, Entity Framework does not scan tracked
                // entities on each call, so the state set through SetEntityState is what gets
                // saved. ValidateOnSaveEnabled off skips entity validation in SaveChanges.
                unitOfWork.Context.Configuration.AutoDetectChangesEnabled = false;
                unitOfWork.Context.Configuration.ValidateOnSaveEnabled = false;
                foreach (var entityChangeElement in jobTransfersElement.Elements(entityChangeSerializer.ElementName))
                {
                    idx++;
                    // Stays 0 in the error trace when reading fails before the import id is known.
                    var id = 0;
                    try
                    {
                        var entityChange = entityChangeSerializer.ReadEntity(entityChangeElement);
                        entityChange.LockingplanId = LockingPlanId;
                        id = entityChangeSerializer.GetImportId(entityChangeElement, true);

                        Register.Trace($"EntityChange {id}: {idx}/{foundEntityChanges}");

                        UpdateEntityChangeId(entityChange, entityChangeSerializer, entityChangeElement);
                        UpdateChangeReferences(entityChange);

                        // The import id is kept aside and the property cleared so the first save
                        // does not store an unconverted import id. Dictionary.Add throws on a
                        // duplicate import id, and that change is then reported and not added.
                        if (entityChange.RelatedRevertedChangeId.HasValue)
                        {
                            changesRelInfo.Add(id, entityChange.RelatedRevertedChangeId.Value);
                            entityChange.RelatedRevertedChangeId = null;
                        }

                        // Only changes that reach this line are saved and later cached; a failed
                        // element is skipped without stopping the batch.
                        unitOfWork.SetEntityState(entityChange, System.Data.Entity.EntityState.Added);
                        tupleList.Add(new Tuple<int, EntityChange>(id,entityChange));
                    }
                    catch (Exception e)
                    {
                        Register.Trace($"Error on EntityChange {id}: {idx}/{foundEntityChanges}");
                        Register.OnFailure(e);
                    }
                }
                try
                {
                    // One SaveChanges covers the whole batch. If it fails, none of the changes are
                    // cached, so neither the relation pass nor the job transfers find any change
                    // from this import.
                    unitOfWork.SaveChanges();
                    foreach (var tuple in tupleList)
                    {
                        // Cached by import id only after the save, when each entity has its
                        // database Id.
                        EntityCache.AddRecord(tuple.Item1,tuple.Item2);
                    }
                   
                }
                catch (Exception e)
                {
                    Register.OnFailure(e);
                }
            }

            try
            {
                // All cached changes keyed by import id. Example: change 12 reverts change 7, and
                // change 7 was saved with Id 305, so change 12 gets RelatedRevertedChangeId 305
                // and is marked Modified.
                var records = EntityCache.GetSortedRecords<EntityChange>();
                using (var unitOfWork = CreateUnitOfWork())
                {
                    foreach (var changesRelatedInfo in records)
                    {
                        if (changesRelInfo.ContainsKey(changesRelatedInfo.Key))
                        {
                            int resolvedId = changesRelInfo[changesRelatedInfo.Key];
                            changesRelatedInfo.Value.RelatedRevertedChangeId = records[resolvedId].Id;
                            unitOfWork.SetEntityState(changesRelatedInfo.Value, System.Data.Entity.EntityState.Modified);
                        }
                    }
                    // One save for all relation updates; an exception anywhere in this block is
                    // reported once, and because the save comes after the loop, none of these
                    // updates are written.
                    unitOfWork.SaveChanges();
                }
            }
            catch (Exception e)
            {
                Register.OnFailure(e);
            }

          
        }

        /// <summary>
        /// Imports job transfers one by one, skips finished ones older than the conservation
        /// window, and collects their links to entity changes for a single bulk insert at the end.
        /// </summary>
        private void DeserializeAndSaveJobTransfers(XElement element)
        {
            var jobTransferSerializer = ResolveSerializer<IJobTransferXmlSerializer>();
            var jobTransfersElement = element.Element(jobTransferSerializer.CollectionElementName);
            if (jobTransfersElement == null)
            {
                // No job transfers imported
                return;
            }

            // Cut-off for archived jobs. With conservation enabled and JobsConservationTime 30, a
            // job finished 40 days ago falls before the cut-off and is skipped. When it is
            // disabled, no finished time is earlier than DateTime.MinValue, so nothing is skipped.
            var timestamp = ServiceProvider.LockingPlanInfo.JobsConservationTimeEnabled
                ? DateTime.Now.AddDays(-ServiceProvider.LockingPlanInfo.JobsConservationTime)
                : DateTime.MinValue;

            int skippedCounter = 0;
            // Built once before the loop from the cached changes, mapping import id to database
            // Id; only changes cached by then can be linked to a transfer.
            var entityChangeIds = EntityCache.GetSortedRecords<EntityChange>().ToDictionary(e => e.Key, e => e.Value.Id);

            var records = new List<JobTransferEntityChange>();
            foreach (var jobTransferElement in jobTransfersElement.Elements(jobTransferSerializer.ElementName))
            {
                try
                {
                    var jobTransfer = jobTransferSerializer.ReadEntity(jobTransferElement);
                    jobTransfer.LockingplanId = LockingPlanId;

                    // Only finished or stored jobs with a finished time can be skipped; these are
                    // neither saved nor cached, and they count as skipped rather than failed.
                    if (
                        (jobTransfer.JobTransferStatusId == JobTransferStatus.Finished
                         || jobTransfer.JobTransferStatusId == JobTransferStatus.StoredInJob)
                        && jobTransfer.FinishedTime.HasValue
                        && jobTransfer.FinishedTime < timestamp)
                    {
                        skippedCounter++;
                        continue;
                    }

                    // The import id and target are resolved before saving, so an error here leaves
                    // nothing in the database for this transfer.
                    var id = jobTransferSerializer.GetImportId(jobTransferElement, true);
                    UpdateJobTransferEntityId(jobTransfer, jobTransferElement);

                    // Saved in its own unit of work so that jobTransfer.Id is set from the
                    // database before the relation rows are built. A failure after this save
                    // leaves the transfer stored but uncached and counted as failed.
                    using (var unitOfWork = CreateUnitOfWork())
                    {
                        unitOfWork.SetEntityState(jobTransfer, System.Data.Entity.EntityState.Added);
                        unitOfWork.SaveChanges();
                    }

                    // Select is deferred, but AddRange enumerates it at once, while jobTransfer is
                    // still this iteration's saved entity.
                    var relationsEnum = jobTransferSerializer.GetEntityChangesIds(jobTransferElement, entityChangeIds)
                        .Select(eid => new JobTransferEntityChange() { JobTransferId = jobTransfer.Id, EntityChangeId = eid });
                    records.AddRange(relationsEnum);

                    // Cached under its import id like other imported records; Counter counts only
                    // transfers that get this far.
                    EntityCache.AddRecord(id, jobTransfer);
                    Counter++;
                }
                catch (Exception e)
                {
                    Register.OnFailure(e);
                    FailedCounter++;
                }
            }

            // Skipped archived jobs produce one warning with their count instead of one per job.
            if (skippedCounter > 0)
            {
                Register.Warn("Import skipped for {0} archived jobs.", skippedCounter);
            }

            try
            {
                // All relation rows go in a single bulk insert. If it fails, every relation is
                // lost and reported once, while the job transfers saved above remain.
                using (var unitOfWork = CreateUnitOfWork())
                {
                    unitOfWork.BulkInsert(records);
                    unitOfWork.SaveChanges();
                }
            }
            catch (Exception e)
            {
                Register.OnFailure(e);
            }
        }
    }
}
