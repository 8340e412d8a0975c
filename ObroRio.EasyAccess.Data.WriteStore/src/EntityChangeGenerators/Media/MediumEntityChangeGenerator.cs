/*
 * Turns mass-edit modifications of media into EntityChange records and inserts them through the
 * unit of work. GenerateChanges builds one MediumChangeGroupIdCache per package's EntityId and
 * passes the same caches to three passes in turn. The first pass runs each package's modifications
 * through the registered creators. The second writes time-profile changes against the medium's
 * access profiles in the locking plan. The third is a virtual hook for derived classes. All three
 * results are gathered in memory before anything is inserted.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
    public abstract class MediumEntityChangeGenerator : IMediumEntityChangeGenerator
    {
        private readonly Dictionary<ChangeType, IEntityChangeCreator> entityChangeCreators;

        protected MediumEntityChangeGenerator()
        {
            // Only the change types listed here have a creator; any other mapped type except
            // No_Change makes the per-modification lookup throw KeyNotFoundException.
            this.entityChangeCreators = new Dictionary<ChangeType, IEntityChangeCreator>();
            var mec = new MediumEntityChangeCreator();
            this.entityChangeCreators.Add(ChangeType.Medium_StartDate, mec);
            this.entityChangeCreators.Add(ChangeType.Medium_StartDateActive, mec);
            this.entityChangeCreators.Add(ChangeType.Medium_EndDate, mec);
            this.entityChangeCreators.Add(ChangeType.Medium_EndDateActive, mec);
            this.entityChangeCreators.Add(ChangeType.Medium_CollectEvents, mec);
            this.entityChangeCreators.Add(ChangeType.Medium_CommunicationFunction, mec);
        }

        /// <summary>
        /// Returns the same dictionary the constructor filled, so a derived class that adds or
        /// removes creators changes the lookups made in CreateEntityChangesProModification.
        /// </summary>
        protected Dictionary<ChangeType, IEntityChangeCreator> EntityChangeCreators
        {
            get { return this.entityChangeCreators; }
        }

        public void GenerateChanges(IMassEditUnitOfWork unitOfWork, IEntityModificationsPackage[] modificationPackages, IMediumModificationToChangeTypeMapper modificationChangeMapper, int lockingPlanId, string loginName, DateTime timeStamp)
        {
            var entityChanges = new List<EntityChange>();
            // ToDictionary throws ArgumentException if two packages share an EntityId, so each
            // medium appears in at most one package. Every pass then looks up its cache by that
            // id, and the lookup cannot miss.
            var changeGroupIdCache = modificationPackages.ToDictionary(p => p.EntityId, p => new MediumChangeGroupIdCache());
            entityChanges.AddRange(this.CreateEntityChanges(modificationPackages, modificationChangeMapper, changeGroupIdCache, lockingPlanId, loginName, timeStamp));
            entityChanges.AddRange(this.CreateEntityChanges(unitOfWork, modificationPackages, modificationChangeMapper, changeGroupIdCache, lockingPlanId, loginName, timeStamp));
            entityChanges.AddRange(this.CreateExtendedEntityChanges(unitOfWork, modificationPackages, modificationChangeMapper, changeGroupIdCache, lockingPlanId, loginName, timeStamp));

            // No insert starts until all three passes have finished, so an exception in any pass
            // leaves nothing inserted by this call.
            entityChanges.ToArray().Split(100000).ForEach2(unitOfWork.BulkInsert);
        }

        private IEnumerable<EntityChange> CreateEntityChanges(IEnumerable<IEntityModificationsPackage> modificationPackages, IMediumModificationToChangeTypeMapper modificationChangeMapper, Dictionary<int, MediumChangeGroupIdCache> changeGroupIdCache, int lockingPlanId, string loginName, DateTime timeStamp)
        {
            // A derived class can empty the dictionary through EntityChangeCreators; this pass
            // then yields nothing.
            if (!this.entityChangeCreators.Any())
            {
                return new EntityChange[] {};
            }
            // ToArray runs the per-package creation at once, so this pass requests its group ids
            // from the caches before the access-profile pass starts.
            return modificationPackages.SelectMany(package => this.CreateEntityChangesProModification(package, modificationChangeMapper, changeGroupIdCache[package.EntityId], lockingPlanId, loginName, timeStamp)).ToArray();
        }

        private IEnumerable<EntityChange> CreateEntityChanges(IMassEditUnitOfWork unitOfWork, IEntityModificationsPackage[] modificationPackages, IMediumModificationToChangeTypeMapper modificationChangeMapper, Dictionary<int, MediumChangeGroupIdCache> changeGroupIdCache, int lockingPlanId, string loginName, DateTime timeStamp)
        {
            // Only packages holding a modification mapped to AccessProfile_MediumTimeProfile get access-profile
            // records; without any, the database is not queried.
            var designationPackages = modificationPackages.Where(p => p.Changes.OfType<MediumModification>().Any(m => modificationChangeMapper.MapToChangeType(m.ModificationType) == ChangeType.AccessProfile_MediumTimeProfile)).ToArray();
            if (!designationPackages.Any())
            {
                return new EntityChange[] { };
            }

            // Only access profiles owned by a medium and belonging to the given locking plan are
            // considered.
            var aps = unitOfWork.Context.AccessProfiles.Where(ap => ap.LockingplanId == lockingPlanId && ap.OwnerTypeId == AccessProfileOwnerType.Medium);
            // Each profile is paired only with the Id of its first assigned medium, and ToArray
            // loads all pairs into memory before they are matched.
            var mediaAps =
                aps.Select(
                    ap =>
                    new MediumAccessProfile
                    {
                        AccessProfileId = ap.Id,
                        MediumId = ap.AssignedMedia.FirstOrDefault().Id
                    }).ToArray();

            var mediumTimeProfileEntityChangeCreator = new MediumTimeProfileEntityChangeCreator();
            // Pairs every time-profile package with every loaded profile and keeps the pairs whose
            // medium ids match. For example, medium 7 with profiles 11 and 12 gives two items, one
            // EntityChange each, each with its own group-id request.
            return designationPackages.SelectMany(p => mediaAps, (p, ap) => new { p, ap }).Where(c => c.p.EntityId == c.ap.MediumId).Select(c => new { Package = c.p, AccessProfileId = c.ap.AccessProfileId}).SelectMany(item =>
                        {
                            // Single throws if the package has no MediumTimeProfile modification
                            // or has more than one. This also happens when the filter matched only
                            // through some other modification type that the mapper maps to
                            // AccessProfile_MediumTimeProfile.
                            var designationModification = item.Package.Changes.OfType<MediumModification>().Single(m => m.ModificationType == MediumModificationType.MediumTimeProfile);
                            // Asks the medium's cache for an AccessProfile_MediumTimeProfile group id once per
                            // access profile of that medium.
                            var changeGroupId = changeGroupIdCache[item.Package.EntityId].GenerateChangeGroupId(ChangeType.AccessProfile_MediumTimeProfile);
                            return mediumTimeProfileEntityChangeCreator.CreateEntityChanges(lockingPlanId, item.AccessProfileId, item.Package.EntityId, loginName, timeStamp, ChangeType.AccessProfile_MediumTimeProfile, changeGroupId, designationModification);
                        }).ToList();
        }

        private IEnumerable<EntityChange> CreateEntityChangesProModification(IEntityModificationsPackage modificationPackage, IMediumModificationToChangeTypeMapper modificationChangeMapper, IChangeGroupIdCache changeGroupIdCache, int lockingPlanId, string loginName, DateTime timeStamp)
        {
            List<EntityChange> result = new List<EntityChange>();
            foreach(var modification in modificationPackage.Changes.OfType<MediumModification>())
            {
                var changeType = modificationChangeMapper.MapToChangeType(modification.ModificationType);
                // Modifications mapped to No_Change are skipped before a group id is requested, so
                // they use up nothing in the cache.
                if (changeType == ChangeType.No_Change)
                {
                    continue;
                }
                // The group id is requested once per modification, in the package's modification
                // order, before its creator runs.
                var changeGroupId = changeGroupIdCache.GenerateChangeGroupId(changeType);
                var changes = this.entityChangeCreators[changeType].CreateEntityChanges(lockingPlanId, modificationPackage.EntityId, loginName, timeStamp, changeType, changeGroupId, modification);
                result.AddRange(changes);
            }
            return result;
        }

        /// <summary>
        /// Derived classes override this to add more changes. They get the same caches the other
        /// passes used. The base version adds nothing.
        /// </summary>
        protected virtual IEnumerable<EntityChange> CreateExtendedEntityChanges(IMassEditUnitOfWork unitOfWork, IEntityModificationsPackage[] modificationPackages, IMediumModificationToChangeTypeMapper modificationChangeMapper, Dictionary<int,MediumChangeGroupIdCache> changeGroupIdCache, int lockingPlanId, string loginName, DateTime timeStamp)
        {
            return new EntityChange[] { };
        }

        /// <summary>
        /// Holds in memory the medium-to-profile pairs that the cross join in CreateEntityChanges
        /// matches on.
        /// </summary>
        private class MediumAccessProfile
        {
            public int MediumId { get; set; }

            public int AccessProfileId { get; set; }
        }
    }
}
