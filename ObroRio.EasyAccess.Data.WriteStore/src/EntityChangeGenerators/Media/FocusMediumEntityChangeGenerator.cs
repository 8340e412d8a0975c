/*
 * Generates change records for focus media. The constructor registers one creator per change type
 * in the inherited EntityChangeCreators. CreateExtendedEntityChanges runs the base generation and
 * then adds a second pass for allowed-components modifications. That pass keeps the modifications
 * the mapper maps to AccessProfile_AllowedComponents and loads a map from medium id to access
 * profile id for the locking plan in a single query. For each kept modification it takes a change
 * group id from that medium's cache entry and passes the modification to
 * FocusMediumAllowedComponentsChangeCreator. The second pass's records follow the base records in
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
	public class FocusMediumEntityChangeGenerator : MediumEntityChangeGenerator, IFocusMediumEntityChangeGenerator
	{
		public FocusMediumEntityChangeGenerator()
		{
			// One instance serves both medium settings below.
			var mediumEntityChangeCreator = new MediumEntityChangeCreator();
			EntityChangeCreators.Add(ChangeType.Medium_CollectBatteryStatus, mediumEntityChangeCreator);
			EntityChangeCreators.Add(ChangeType.Medium_AutoUpdateDateActive, mediumEntityChangeCreator);
			// The allowed-components records in the output come from
			// GenerateMediumAllowedComponentChanges, not from this registration.
			EntityChangeCreators.Add(ChangeType.AccessProfile_AllowedComponents, new DummyEntityChangeCreator());
			EntityChangeCreators.Add(ChangeType.AccessProfile_MediumTimeProfile, new DummyEntityChangeCreator());
			EntityChangeCreators.Add(ChangeType.Component_DeniedMedia, new ComponentDeniedDeniedMediaEntityChangeCreator());
		}

		protected override IEnumerable<EntityChange> CreateExtendedEntityChanges(
			IMassEditUnitOfWork unitOfWork, 
			IEntityModificationsPackage[] modificationPackages, 			
			IMediumModificationToChangeTypeMapper modificationChangeMapper, 
			Dictionary<int, MediumChangeGroupIdCache> changeGroupIdCache, 
			int lockingPlanId, 
			string loginName, 
			DateTime timeStamp)
		{
			// ToList makes the base result a list that can be appended to, so base changes come
			// first in the output.
			var entityChanges = base.CreateExtendedEntityChanges(unitOfWork, modificationPackages, modificationChangeMapper, changeGroupIdCache, lockingPlanId, loginName, timeStamp).ToList();

			var focusMediumAllowedComponentChanges = GenerateMediumAllowedComponentChanges(unitOfWork, modificationPackages, modificationChangeMapper, changeGroupIdCache, lockingPlanId, loginName, timeStamp);

			entityChanges.AddRange(focusMediumAllowedComponentChanges);

			return entityChanges;
		}

		private IEnumerable<EntityChange> GenerateMediumAllowedComponentChanges(
			IMassEditUnitOfWork unitOfWork, 
			IEntityModificationsPackage[] modificationPackages,			
			IMediumModificationToChangeTypeMapper modificationChangeMapper, 
			Dictionary<int, MediumChangeGroupIdCache> changeGroupIdCache, 
			int lockingPlanId, 
			string loginName, 
			DateTime timeStamp)
		{
			var entityChanges = new List<EntityChange>();

			// Keeps only modifications the mapper turns into AccessProfile_AllowedComponents, paired with the
			// medium id of their package.
			var electronicMediumModifications = modificationPackages.SelectMany(p =>
				p.Changes.OfType<MediumModification>().Where(m => modificationChangeMapper.MapToChangeType(m.ModificationType) == ChangeType.AccessProfile_AllowedComponents)
				.Select(m => new { EntityId = p.EntityId, MediumModification = m })
				).ToArray();

			// Returning here skips the access-profile query when no modification qualifies.
			if (!electronicMediumModifications.Any())
			{
				return entityChanges.ToArray();
			}

			// Each medium-owned profile in the plan is keyed by the id of its first assigned
			// medium. ToDictionary throws ArgumentException if two profiles give the same medium
			// id.
			var mediumAccessProfiles = unitOfWork.Context.AccessProfiles
				.Where(ap => ap.LockingplanId == lockingPlanId && ap.OwnerTypeId == AccessProfileOwnerType.Medium)
				.Select(ap => new { AccessProfileId = ap.Id, MediumId = ap.AssignedMedia.FirstOrDefault().Id })
				.ToDictionary(x => x.MediumId, x => x.AccessProfileId);

			var entityChangeCreator = new FocusMediumAllowedComponentsChangeCreator();
			entityChanges.AddRange(electronicMediumModifications.SelectMany(m =>
			{
				// Throws KeyNotFoundException if the medium has no medium-owned access profile in
				// this locking plan.
				var mediumAccessProfile = mediumAccessProfiles[m.EntityId];

				var changeType = modificationChangeMapper.MapToChangeType(m.MediumModification.ModificationType);
				// The group id comes from this medium's cache entry for the mapped change type,
				// and every component record of this modification shares it. A medium missing from
				// the cache throws KeyNotFoundException.
				var changeGroupId = changeGroupIdCache[m.EntityId].GenerateChangeGroupId(changeType);
				return entityChangeCreator.CreateEntityChanges(
					mediumId: m.EntityId,
					mediumAccessProfile: mediumAccessProfile,
					lockingPlanId: lockingPlanId,
					loginName: loginName,
					timeStamp: timeStamp,
					changeType: changeType,
					changeGroupId: changeGroupId,
					entityModification: m.MediumModification);
			}));

			return entityChanges;
		}
	}
}
