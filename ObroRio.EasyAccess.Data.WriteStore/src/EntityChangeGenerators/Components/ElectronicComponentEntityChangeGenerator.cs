/*
 * Translates a package of electronic-component modifications into EntityChange records.
 * GenerateChanges maps each modification to a ChangeType and skips No_Change. Allowed-media
 * changes go to a dedicated creator that needs the component's access profile, and every other
 * type is dispatched through a dictionary of creators filled in the constructor. The
 * access-profile lookup is loaded into a field at most once per GenerateChanges call, so it is
 * reset at the start of each call and shared by all allowed-media modifications in that package.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Components.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components
{
    public class ElectronicComponentEntityChangeGenerator : IElectronicComponentEntityChangeGenerator
    {
        /// <summary>
        /// Maps each change type to its creator. Dictionary.Add throws on a duplicate key, so each
        /// change type can be registered only once.
        /// </summary>
        private readonly Dictionary<ChangeType, IEntityChangeCreator> entityChangeCreators;
        private readonly AllowedMediaEntityChangeCreator allowedMediaEntityChangeCreator;

        /// <summary>
        /// Maps component id to access-profile id for the current locking plan; it stays null until
        /// the first allowed-media modification of a GenerateChanges call needs it.
        /// </summary>
        private Dictionary<int, int> cachedComponentAccessProfiles;

        public ElectronicComponentEntityChangeGenerator()
        {
            entityChangeCreators = new Dictionary<ChangeType, IEntityChangeCreator>();

            // One instance serves every scalar component setting; it holds no fields, so sharing
            // it carries no state between change types.
            ElectronicComponentEntityChangeCreator creator = new ElectronicComponentEntityChangeCreator();
            entityChangeCreators.Add(ChangeType.Component_TransactionLimit, creator);
            entityChangeCreators.Add(ChangeType.Component_StartDate, creator);
            entityChangeCreators.Add(ChangeType.Component_StartDateActive, creator);
            entityChangeCreators.Add(ChangeType.Component_EndDate, creator);
            entityChangeCreators.Add(ChangeType.Component_EndDateActive, creator);
            entityChangeCreators.Add(ChangeType.Component_FreepassMode, creator);
            entityChangeCreators.Add(ChangeType.Component_VisualSignaling, creator);
            entityChangeCreators.Add(ChangeType.Component_TimeProfile, creator);
            entityChangeCreators.Add(ChangeType.Component_SoundSignaling, creator);

            allowedMediaEntityChangeCreator = new AllowedMediaEntityChangeCreator();
            // This key gets the scalar creator; allowed-media lists are handled through the
            // Component_AllowedMedia branch of GenerateChanges instead.
            entityChangeCreators.Add(ChangeType.Component_AllowedMedia, creator);

            entityChangeCreators.Add(ChangeType.Component_Calendar, creator);

            entityChangeCreators.Add(ChangeType.Component_WriteTransactionsToMedia, creator);
            entityChangeCreators.Add(ChangeType.Component_OperationModeLed, creator);
            entityChangeCreators.Add(ChangeType.Component_BatteryOffStatus, creator);
            entityChangeCreators.Add(ChangeType.Component_ValidationMode, creator);
            entityChangeCreators.Add(ChangeType.Component_SeaNet_RecordBatteryWarnings, creator);
            // Denied media and door groups get their own creators, because their ModifiedValue is
            // an id array that is expanded into one change per id.
            entityChangeCreators.Add(ChangeType.Component_DeniedMedia, new DeniedMediaEntityChangeCreator());

            entityChangeCreators.Add(ChangeType.Component_SeaNet_TransmitWarningsCount, creator);
            entityChangeCreators.Add(ChangeType.Component_SeaNet_RecordTransactions, creator);
            entityChangeCreators.Add(ChangeType.Component_SeaNet_TransmitTransactionsCount, creator);
            entityChangeCreators.Add(ChangeType.Component_SeaNet_AllowAccessOnError, creator);

            entityChangeCreators.Add(ChangeType.Component_DoorGroups, new DoorGroupEntityChangeCreator());

        }

        public IEnumerable<EntityChange> GenerateChanges(IElectronicComponentsMassEditUnitOfWork unitOfWork, IEntityModificationsPackage modificationPackage, IChangeGroupIdCache changeGroupIdCache, int lockingPlanId, string loginName, DateTime timeStamp)
        {
            // Cleared on each call, so that a new locking plan or unit of work never reads
            // profiles loaded for a previous package.
            cachedComponentAccessProfiles = null;

            var result = new List<EntityChange>();

            // iterate through all modifications
            foreach (ElectronicComponentModification modification in modificationPackage.Changes.OfType<ElectronicComponentModification>())
            {
                // The mapper returns No_Change for an unmapped type, which is skipped below.
                ChangeType changeType = ElectrocnicComponentModificationChangeMapper.MapToChangeType(modification.ModificationType);

                switch (changeType)
                {
                    case ChangeType.Component_AllowedMedia:
                        // Every change produced from this one modification carries the same group
                        // id.
                        var changeGroupId = changeGroupIdCache.GenerateChangeGroupId(changeType);
                        // The package's EntityId is the component id; the lookup throws
                        // KeyNotFoundException when that component owns no profile in the cached
                        // set.
                        var accessProfileId = GetAccessProfileForComponent(modificationPackage.EntityId, lockingPlanId, unitOfWork);

                        var entityChanges = allowedMediaEntityChangeCreator.CreateEntityChanges(lockingPlanId, modificationPackage.EntityId, accessProfileId, loginName, timeStamp, changeType, changeGroupId, modification);

                        result.AddRange(entityChanges);
                        break;

                    case ChangeType.No_Change:
                        // do nothing
                        break;

                    default:
                        var changeGroupId2 = changeGroupIdCache.GenerateChangeGroupId(changeType);

                        // Indexing throws KeyNotFoundException for a mapped change type that the
                        // constructor never registered, and that aborts the whole package.
                        var entityChanges2 = entityChangeCreators[changeType].CreateEntityChanges(lockingPlanId, modificationPackage.EntityId, loginName, timeStamp, changeType, changeGroupId2, modification);

                        result.AddRange(entityChanges2);
                        break;
                }

            }

            // Result order follows the order of Changes, and each modification's expanded changes
            // stay together.
            return result;
        }

        private int GetAccessProfileForComponent(int componentId, int lockingPlanId, IUnitOfWork unitOfWork)
        {
            if (cachedComponentAccessProfiles == null)
            {
                // One query loads all profiles of the plan that have OwnerTypeId 2, keyed by their
                // first allowed component; ToDictionary throws ArgumentException if two profiles
                // share a component.
                cachedComponentAccessProfiles = unitOfWork.Context.AccessProfiles.Where(ap => ap.LockingplanId == lockingPlanId && ap.OwnerTypeId == 2).
                    Select(ap => new { AccessProfileId = ap.Id, ComponentId = ap.AllowedComponents.FirstOrDefault().Id}).
                    ToDictionary(x => x.ComponentId, x => x.AccessProfileId);
            }

            return cachedComponentAccessProfiles[componentId];
        }
    }
}
