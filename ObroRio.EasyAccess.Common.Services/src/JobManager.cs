/*
 * Records edits to locking-plan entities as EntityChange rows, folds pending changes into
 * JobTransfer objects, and handles job numbers, status moves, cancelling and deleting of jobs.
 * GenerateChanges asks a change handler which media, components, Uiu and Vnt devices each
 * modification touches, then writes one change per affected entity under a shared group id.
 * Pending changes have no persisted transfer, so CreateJobTransferFromEntityChanges builds one per
 * target with ids above the largest persisted id. The query methods merge persisted and built
 * transfers and may fold them into read-store Transfer objects. CancelChanges walks changes newest
 * first, deleting pending counterparts, writing swapped-value revert changes for others and asking
 * the handler to revert entities, then cancels transfers whose every change was reverted. The
 * current locking plan, philosophy and login always come from the injected user manager.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Globalization;
using System.Linq;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Manipulators;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Media;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using Utility.Logging;

namespace ObroRio.EasyAccess.Common.Services
{
	public class JobManager : IJobManager
	{
		/// <summary>
		/// Id-to-name maps filled once by the static constructor and shared by every instance; the
		/// two getters at the end return them whatever their refresh argument is.
		/// </summary>
		private static readonly IDictionary<int, string> PreloadedJobTransferStatuses;
		private static readonly IDictionary<int, string> PreloadedJobTypes;

		/// <summary>
		/// Runs once, before the first use of the type, so the maps are ready before any instance
		/// exists.
		/// </summary>
		static JobManager()
		{
			PreloadedJobTransferStatuses = StaticTableHelper.GetTableIdToNameMapping(typeof(JobTransferStatus));
			PreloadedJobTypes = StaticTableHelper.GetTableIdToNameMapping(typeof(JobType));
		}

		public JobManager(
			ICurrentUserManager userManager,
			IChangeHandlerManager changeHandlerManager,
			IMediaRepository mediaRepository,
			IComponentsRepository componentsRepository,
			IJobTransferRepository jobTransferRepository,
			IEntityChangeRepository entityChangeRepository,
			IUiuDeviceRepository uiuDeviceRepository,
			IVntDeviceRepository vntDeviceRepository,
			IEntryPointRepository entryPointRepository,
			ILogger logger)
		{
			this.userManager = userManager;
			this.changeHandlerManager = changeHandlerManager;
			this.mediaRepository = mediaRepository;
			this.componentsRepository = componentsRepository;
			this.jobTransferRepository = jobTransferRepository;
			this.entityChangeRepository = entityChangeRepository;
			this.uiuDeviceRepository = uiuDeviceRepository;
			this.vntDeviceRepository = vntDeviceRepository;
			this.entryPointRepository = entryPointRepository;
			this.logger = logger;
			// Built after every injected field is assigned, since it is handed this manager
			// instance.
			JobTransferManipulator = new JobTransferManipulator(this);
			TransferManipulator = new TransferManipulator();
		}

		public IEntityManipulator<JobTransfer, int> JobTransferManipulator { get; private set; }
		public IEntityManipulator<Data.ReadStore.Jobs.Transfer, int> TransferManipulator { get; private set; }

		/// <summary>
		/// changes are the ones to undo; changesCache is searched for the concurrent counterpart of
		/// each affected entity and supplies the job transfers checked at the end. An empty changes
		/// list returns at once and touches nothing.
		/// </summary>
		public void CancelChanges(IList<EntityChange> changes, IList<EntityChange> changesCache)
		{
			if (!changes.Any())
				return;

			// Highest Id first, so each change is reverted before the older changes it followed;
			// for example ids 6 and 5 on one entity are handled as 6, then 5.
			var entityChanges = changes.OrderByDescending(ch => ch.Id);
			var antiChangeList = new List<EntityChange>();
			
			foreach (var change in entityChanges)
			{
				// Only revert changes linked to a non-pending counterpart come back here; those
				// are the ones the cancel check below can match.
				var result = UpdateCancelledChange(change, changesCache);

				antiChangeList.AddRange(result);
			}

			// Keyed by transfer id, so a transfer reached through several cached changes is
			// checked once.
			var mappingSet = new Dictionary<int, JobTransfer>();

			foreach (var change in changesCache)
			{
				foreach (var jobTransfer in change.JobTransfers)
				{
					mappingSet[jobTransfer.Id] = jobTransfer;
				}
			}

			foreach (var item in mappingSet)
			{
				// A transfer is cancelled only when each of its changes has a revert change
				// pointing back to it; a transfer with no changes passes too, since All on an
				// empty list is true. UpdateJobTransferStatus throws for a transfer outside
				// Edited, Transferred or WaitForRelease, and that exception leaves this loop.
				if (item.Value.Changes.All(ch => antiChangeList.Any(ach => ach.RelatedRevertedChangeId == ch.Id)))
				{
					UpdateJobTransferStatus(item.Value, JobTransferStatus.Cancelled);
				}
			}
		}		

		/// <summary>
		/// Undoes one change: for every entity the handler says the revert touches, it finds the
		/// cached change with the same entity and group hash, deletes it if still pending or else
		/// writes a revert change for it, then reverts the template itself. Returns the revert
		/// changes that carry a link to a reverted change.
		/// </summary>
		IEnumerable<EntityChange> UpdateCancelledChange(EntityChange changeTemplate, IList<EntityChange> changeCache)
		{
			var handler = changeHandlerManager.GetChangeHandler((ChangeType)changeTemplate.ChangeTypeId);
			var affectedEntities = handler.GetRevertAffectedEntities(changeTemplate);
			
			// One new group id for all revert changes made for this template, so they stay
			// together as one group.
			var groupId = Guid.NewGuid();

			var newAntChanges = new List<EntityChange>();

			foreach (var mediumId in affectedEntities.AffectedMedia)
			{
				// First match in cache order; null when no cached change fits this medium and
				// group.
				var concurentChange = FindMediumChange(changeTemplate, changeCache, mediumId);

				if (concurentChange == null)
				{					
					// Without a counterpart the revert change is built from the template with no
					// link and is not returned, so it cannot help cancel a transfer.
					GenerateAntiChange(changeTemplate, null, groupId);
					continue;
				}

				// A pending change was never put into a transfer, so deleting it is enough and no
				// revert change is written.
				if(concurentChange.JobTransferStatusId == JobTransferStatus.Pending)
				{
					entityChangeRepository.Delete(concurentChange.Id);
					continue;
				}
				
				// The revert change for a medium takes its swapped values from the counterpart and
				// links back to it.
				var change = GenerateAntiChange(concurentChange, concurentChange, groupId);

				newAntChanges.Add(change);
			}

			foreach (var compId in affectedEntities.AffectedComponents)
			{
				var concurentChange = FindComponentChange(changeTemplate, changeCache, compId);
				if (concurentChange == null)
				{
					GenerateAntiChange(changeTemplate, null, groupId);
					continue;
				}
				
				if (concurentChange.JobTransferStatusId == JobTransferStatus.Pending)
				{
					entityChangeRepository.Delete(concurentChange.Id);
					continue;
				}

				// Here the swapped values come from the template, while the link still points at
				// the counterpart.
				var change = GenerateAntiChange(changeTemplate, concurentChange, groupId);

				newAntChanges.Add(change);
			}

			foreach(var uiuDeviceId in affectedEntities.AffectedUiuDevices)
			{
				// Single throws when zero or several cached changes match this device and group
				// hash; this loop has no null branch like the media and component loops.
				var concurentChange = changeCache.Single(ch => ch.UiuDeviceId == uiuDeviceId && ch.CompareGroupHash(changeTemplate));

				// Only pending Uiu changes are acted on; a non-pending one gets no revert change
				// here.
				if(concurentChange.JobTransferStatusId == JobTransferStatus.Pending)
				{
					// The counterpart's original value, converted by the handler, drives the
					// cleanup of later changes on other Uiu devices that carry the same cylinder
					// code, before the counterpart itself is deleted.
					var originalValue = handler.ConvertValue(concurentChange.OriginalValue);
					
					ProcessConcurentUiuDeviceChanges(originalValue, concurentChange);					

					entityChangeRepository.Delete(concurentChange.Id);
				}				
			}

			foreach (var vntDeviceId in affectedEntities.AffectedVntDevices)
			{
				// Same Single rule as for Uiu devices: exactly one cached change must match.
				var concurentChange = changeCache.Single(ch => ch.VntDeviceId == vntDeviceId && ch.CompareGroupHash(changeTemplate));

				if (concurentChange.JobTransferStatusId == JobTransferStatus.Pending)
				{
					entityChangeRepository.Delete(concurentChange.Id);
				}
			}

			// Reverting the entity comes last, after the concurrent changes are dealt with, using
			// the entity loaded by the template's EntityId and both converted values.
			handler.RevertChange(
				handler.GetEntity(changeTemplate.EntityId),
				handler.ConvertValue(changeTemplate.OriginalValue),
				handler.ConvertValue(changeTemplate.NewValue),
				new EntityChangeInfo(changeTemplate));

			return newAntChanges;
		}

		/// <summary>
		/// Cleans up after a cancelled Uiu cylinder code change: newer changes in the same locking
		/// plan on other Uiu devices that mention the same code are deleted if pending, or get a
		/// revert change if finished, and each is reverted on its entity. Only a non-null original
		/// value on a cylinder code change gets past the guard.
		/// </summary>
		private void ProcessConcurentUiuDeviceChanges(object originalValue, EntityChange changeInstance)
		{
			// The value is matched as a suffix after a pipe: original value 42 gives "|42", which
			// a stored value "A7|42" ends with.
			var origValString = originalValue == null ? string.Empty : string.Format("|{0}", originalValue);

			if (originalValue == null || !changeInstance.IsUiuDeviceComponentCylinderCodeChange())
			{
				return;
			}

			// The first Where stays on the repository query; after ToArray the remaining filter,
			// which calls the change extension methods and string tests, runs in memory.
			var query = entityChangeRepository.GetAllForUiuDevice();

			// Same locking plan, a different Uiu device, and a higher Id, so only changes made
			// after the cancelled one are picked up.
			var concurentUidCodeChanges = query
				.Where(c => c.LockingplanId == changeInstance.LockingplanId && c.UiuDeviceId != null && c.UiuDeviceId != changeInstance.UiuDeviceId && c.Id > changeInstance.Id)
				.ToArray()
				.Where(c => (c.JobTransferStatusId == JobTransferStatus.Pending || c.JobTransferStatusId == JobTransferStatus.Finished)
							&& ((c.IsUiuDeviceComponentCylinderCodeChange() && (c.OriginalValue.EndsWith(origValString) || c.NewValue.EndsWith(origValString)))
								|| c.IsUiuDeviceComponentStatusChange()))
				.OrderByDescending(c => c.Id).ToArray();
			
			// Holds every matched cylinder code change, whether Pending or Finished.
			var pendingUidCodeChanges = concurentUidCodeChanges.Where(c => c.IsUiuDeviceComponentCylinderCodeChange()).ToArray();
			// Status changes in these groups are always processed below, since their group also
			// moved the code.
			var affectedGroupIds = concurentUidCodeChanges.Where(c => c.IsUiuDeviceComponentCylinderCodeChange()).Select(c => c.ChangeGroupId).ToArray();

			// Per Uiu device, the source code is the part of OriginalValue before the first pipe;
			// "A7|42" gives "A7".
			var affectedUiuDevices = pendingUidCodeChanges.Where(c => c.UiuDeviceId.HasValue)
				.Select(c => new { UiuDeviceId = c.UiuDeviceId.Value, SourceCode = c.OriginalValue.Split('|')[0] }).GroupBy(c => c.UiuDeviceId).ToArray();

			// Maps a concurrent change's group id to the new group id used for its revert changes,
			// so finished changes of one group are reverted as one new group.
			var createdGroups = new Dictionary<Guid, Guid>();

			foreach (var concurentChange in concurentUidCodeChanges)
			{				
				// A status change outside the affected groups is kept only if its device has a
				// matched code change with the same source code; any other such status change is
				// skipped.
				if (concurentChange.IsUiuDeviceComponentStatusChange()
					&& !affectedGroupIds.Contains(concurentChange.ChangeGroupId))
				{
					if (!concurentChange.UiuDeviceId.HasValue
						|| affectedUiuDevices.All(g => g.Key != concurentChange.UiuDeviceId)
						|| affectedUiuDevices.Single(s => s.Key == concurentChange.UiuDeviceId).All(v => v.SourceCode != concurentChange.OriginalValue.Split('|')[0]))
					{
						continue;
					}
				}

				// Pending changes are deleted and finished ones get a revert change; in both cases
				// the entity is reverted below.
				if (concurentChange.JobTransferStatusId == JobTransferStatus.Pending)
				{
					entityChangeRepository.Delete(concurentChange.Id);
				}
				else if(concurentChange.JobTransferStatusId == JobTransferStatus.Finished)
				{
					// Because we need to revert change so jobTransfer (that is in desktop only) can be deleted
					// If we mark change as cancled (revert) tablet won't be able to finish commit to tablet, change will be removed (and removed for hierarchy)
					// Whole jobTransfer will be set to cancled
					var groupId = concurentChange.ChangeGroupId;
					// Guid.Empty marks that no new group has been made yet for this group id.
					var empty = Guid.Empty;

					var oldGroupId = createdGroups.ContainsKey(groupId) ? createdGroups[groupId] : empty;
					if (oldGroupId == empty)
					{
						oldGroupId = Guid.NewGuid();
						createdGroups[groupId] = oldGroupId;
					}
					
					// Linked to the finished change, so the revert change records which change it
					// undoes.
					GenerateAntiChange(concurentChange, concurentChange, oldGroupId);
				}

				// The handler is looked up by the concurrent change's own type, which can differ
				// from the caller's handler.
				var changeHandler = changeHandlerManager.GetChangeHandler((ChangeType)concurentChange.ChangeTypeId);

				changeHandler.RevertChange(
					changeHandler.GetEntity(concurentChange.EntityId),
					changeHandler.ConvertValue(concurentChange.OriginalValue),
					changeHandler.ConvertValue(concurentChange.NewValue),
					new EntityChangeInfo(concurentChange));
			}
		}

		

		/// <summary>
		/// Builds and stores a change that swaps the original and new values of the template.
		/// </summary>
		private EntityChange GenerateAntiChange(
			EntityChange changeTemplate,
			EntityChange revertedChange,
			Guid groupId)
		{
			// Local time, like the other timestamps here; the login comes from the current user.
			var timeStamp = DateTime.Now;
			var loginName = userManager.GetCurrentUserLogin();


			// A fresh repository entity filled from the template and stored with InsertOrUpdate
			// before it is returned.
			var change = entityChangeRepository.CreateNew();

			change.LockingplanId = changeTemplate.LockingplanId;
			change.ChangeTypeId = changeTemplate.ChangeTypeId;
			change.ChangeGroupId = groupId;
			change.ElectronicComponent = changeTemplate.ElectronicComponent;
			change.Medium = changeTemplate.Medium;
			change.UiuDeviceId = changeTemplate.UiuDeviceId;
			// Original and new values are swapped, so applying the revert change moves the entity
			// back.
			change.OriginalValue = changeTemplate.NewValue;
			change.NewValue = changeTemplate.OriginalValue;
			change.EntityId = changeTemplate.EntityId;
			change.User = loginName;
			change.TimeStamp = timeStamp;

			// With a null revertedChange no link is set, and CancelChanges cannot count this
			// revert change against any transfer.
			if (revertedChange != null)
			{
				change.RelatedRevertedChange = revertedChange;
				change.RelatedRevertedChangeId = revertedChange.Id;
			}

			// IsRevert marks the row as a revert change rather than a user edit.
			change.IsRevert = true;

			entityChangeRepository.InsertOrUpdate(change);

			return change;
		}

		/// <summary>
		/// First cached change for this medium with the same group hash, or null.
		/// </summary>
		EntityChange FindMediumChange(EntityChange change, IEnumerable<EntityChange> changeList, int mediumId)
		{
			return changeList.FirstOrDefault(ch => ch.MediumId == mediumId && ch.CompareGroupHash(change));
		}

		/// <summary>
		/// First cached change for this component with the same group hash, or null.
		/// </summary>
		EntityChange FindComponentChange(EntityChange change, IEnumerable<EntityChange> changeList, int componentId)
		{
			return changeList.FirstOrDefault(ch => ch.ElectronicComponentId == componentId && ch.CompareGroupHash(change));
		}

		/// <summary>
		/// Affected entities are worked out once per modification entity and change family, then
		/// reused within a single GenerateChanges call. Every AccessProfile_* handler shares one
		/// cache bucket, kept under AccessProfile_MediumTimeProfile.
		/// </summary>
		AffectedEntities GetAffectedEntities(LazyCache<ChangeType, Dictionary<int, AffectedEntities>> cache,
						 IJobModification modification, IChangeHandler handler)
		{
			// For other change types retValue stays null and the handler is asked on each call.
			// Two modifications of entity 12 typed AccessProfile_A and AccessProfile_B share one
			// lookup: the second finds the first result under key 12.
			AffectedEntities retValue = null;
			// Ordinal prefix test on the enum member name, so the test does not depend on culture.
			if (handler.ChangeType.ToString().StartsWith("AccessProfile_", StringComparison.Ordinal))
			{
				var changeCache = cache[ChangeType.AccessProfile_MediumTimeProfile];
				if(!changeCache.TryGetValue(modification.ModificationEntityId, out retValue))
				{
					retValue = handler.GetAffectedEntities(modification);
					changeCache[modification.ModificationEntityId] = retValue;
				}
			}

			// A null result, cached or fresh, leads to one more handler call here.
			return retValue ?? handler.GetAffectedEntities(modification);
		}

		/// <summary>
		/// Turns every entity of one kind in the current plan into a full-rewrite modification and
		/// passes them to GenerateChanges; JobNumbers instead resets job numbers directly and
		/// writes no changes.
		/// </summary>
		public void RestoreConfigurationIntegrityOfLockingplan(
			ConfigurationIntegrityKind integrityKind)
		{
			var lockingPlanId = userManager.GetCurrentLockingplanId();
			var lpPhilosophy = userManager.GetCurrentLockingPlanPhilosophy();

			List<IJobModification> modifications = null;

			switch (integrityKind)
			{
				case ConfigurationIntegrityKind.JobNumbers:
					ResetJobNumbers();
					break;

				case ConfigurationIntegrityKind.Components:
					// Ids are fetched with ToArray first, so building the modification objects
					// happens in memory and not inside the database query.
					modifications = componentsRepository
						.AllElectronicComponentForLockingPlanIncluding(lockingPlanId)
						.Select(c => c.Id)
						.ToArray()
						.Select(compId => (IJobModification)new FullRewriteModificationBlocking(ModifiedEntityType.ElectronicComponent, compId))
						.ToList();
					break;

				case ConfigurationIntegrityKind.Media:
					var mediumQuery = mediaRepository
						.AllForLockingplanIncluding(lockingPlanId, a => a.Article)
						.OfType<StandardUseElectronicMedium>();

					if (lpPhilosophy == Philosophy.FocusPro)
					{
						// Under the FocusPro philosophy only media whose article has
						// ServiceFunctionId 1 are rewritten.
						mediumQuery = mediumQuery.Where(em => em.Article.ServiceFunctionId == 1);
					}
					
					modifications = mediumQuery
						.Select(m => m.Id)
						.ToArray()
						.Select(mediumId => (IJobModification)new FullRewriteModificationBlocking(ModifiedEntityType.ElectronicMedium, mediumId))
						.ToList();
					break;

				case ConfigurationIntegrityKind.GarbeRia:
					// Under any other philosophy modifications stays null and nothing is
					// generated.
					if (lpPhilosophy == Philosophy.Standard ||
						lpPhilosophy == Philosophy.Focus)
					{
						modifications = uiuDeviceRepository.AllForLockingplan(lockingPlanId)
							.Select(d => d.Id)
							.ToArray()
							.Select(uiuId => (IJobModification)new FullRewriteModificationBlocking(ModifiedEntityType.UiuDevice, uiuId))
							.ToList();

						modifications.AddRange(vntDeviceRepository
							.AllForLockingplan(lockingPlanId)
							.Select(d => d.Id)
							.ToArray()
							.Select(vntId => (IJobModification) new FullRewriteModificationBlocking(ModifiedEntityType.VntDevice, vntId)));
					}
					break;
			}

			// Null (JobNumbers, other philosophies) or an empty list skips GenerateChanges.
			if (modifications != null
				&& modifications.Count > 0)
			{
				GenerateChanges(modifications);
			}
		}

		/// <summary>
		/// Standard media of the current plan whose IgnoreMutationNumber flag is set, the flag
		/// ResetJobNumbers sets.
		/// </summary>
		public IEnumerable<StandardUseElectronicMedium> GetJobNumberResetMedia()
		{
			var activeLpId = userManager.GetCurrentLockingplanId();

			return mediaRepository
					.AllForLockingplan(activeLpId)
					.OfType<StandardUseElectronicMedium>()
					.Where(m => m.IgnoreMutationNumber)
					.ToList();
		}

		/// <summary>
		/// Always allowed outside SeaNet; in SeaNet, only when no standard medium with
		/// IgnoreMutationNumber set has a MediumManagementStatusId other than 4, 5 or 6.
		/// </summary>
		public bool IsJobNumberResetAllowed()
		{
			var lockingPlanId = userManager.GetCurrentLockingplanId();
			var isSeaNetLp = userManager.IsCurrentLockingPlanSeaNet();

			return !isSeaNetLp
				|| !mediaRepository
					.AllForLockingplan(lockingPlanId)
					.OfType<StandardUseElectronicMedium>()
					.Any(em => em.MediumManagementStatusId != 4
						&& em.MediumManagementStatusId != 6
						&& em.MediumManagementStatusId != 5
						&& em.IgnoreMutationNumber);
		}

		/// <summary>
		/// Resets every electronic medium of the current plan, and components only under FocusPro,
		/// then returns the count from the private overload.
		/// </summary>
		public int ResetJobNumbers()
		{
			var lockingPlanId = userManager.GetCurrentLockingplanId();

			var media = mediaRepository.GetAllElectronicForLockingPlan(lockingPlanId);
			IEnumerable<ElectronicComponent> components;
			if (userManager.GetCurrentLockingPlanPhilosophy() != Philosophy.FocusPro)
			{
				components = Enumerable.Empty<ElectronicComponent>();
			}
			else
			{
				components = componentsRepository.AllElectronicComponentForLockingPlanIncluding(lockingPlanId);
			}

			return ResetJobNumbers(lockingPlanId, media, components);
		}

		/// <summary>
		/// Resets one medium with no components; the transfer query uses the medium's own
		/// LockingplanId while the philosophy and SeaNet checks use the current plan.
		/// </summary>
		public void ResetJobNumber(StandardUseElectronicMedium medium)
		{
			ResetJobNumbers(medium.LockingplanId, new List<StandardUseElectronicMedium>() { medium }, Enumerable.Empty<ElectronicComponent>());
		}


		/// <summary>
		/// Marks each medium and component to ignore its mutation number, with the counter set to
		/// 0. It then drops open job transfers and, in SeaNet, the open changes that would disable
		/// the job number reset of those media. Returns how many entities were reset.
		/// </summary>
		int ResetJobNumbers(int lockingPlanId, IEnumerable<StandardUseElectronicMedium> media, IEnumerable<ElectronicComponent> components)
		{
			// Counts each medium and component touched, so the result is media plus components.
			int affectedEntries = 0;
	
			// Components take part only under the FocusPro philosophy, whatever the caller passed
			// in.
			if (userManager.GetCurrentLockingPlanPhilosophy() != Philosophy.FocusPro)
			{
				components = Enumerable.Empty<ElectronicComponent>();
			}
			else
			{
				// Both sequences become lists, since they are walked in the loops and again inside
				// the transfer filter.
				components = components.CastToList();
			}

			media = media.CastToList();
		
			// The counter is set to 0 with IgnoreMutationNumber on; SetJobNumber then starts the
			// next transfer at job number 1. Three media and two components return 5.
			foreach (var medium in media)
			{
				medium.IgnoreMutationNumber = true;
				medium.MutationNumber = 0;

				affectedEntries++;
			}

			foreach (var component in components)
			{
				component.IgnoreMutationNumber = true;
				component.MutationNumber = 0;

				affectedEntries++;
			}
		
			// Edited, Transferred and StoredInJob transfers of this plan, narrowed in memory to
			// those whose medium or component is in the reset set.
			var jobTransIds = jobTransferRepository
				.AllPlain()
				.Where(jt => jt.LockingplanId == lockingPlanId
					&& (jt.JobTransferStatusId == JobTransferStatus.Edited
						|| jt.JobTransferStatusId == JobTransferStatus.Transferred
						|| jt.JobTransferStatusId == JobTransferStatus.StoredInJob))
				.ToList()
				.Where(jt => media.Any(m => m.Id == jt.MediumId)
					|| components.Any(c => c.Id == jt.ElectronicComponentId))
				.Select(jt => jt.Id)
				.ToList();
		
			// The ids of those open transfers are handed to the repository's prepare-delete, since
			// their job numbers no longer fit the reset counters.
			jobTransferRepository.PrepareDeleteJobTransfers(jobTransIds);

			// Only SeaNet plans also drop pending, transferred or edited
			// Medium_DisableJobNumberReset changes of these media.
			if (userManager.IsCurrentLockingPlanSeaNet())
			{
				int[] mediaIds = media.Select(m => m.Id).ToArray();
				var changeIds = entityChangeRepository
					.GetAllForMediumJobTransfer()
					.Where(ch => ch.ChangeTypeId == (int)ChangeType.Medium_DisableJobNumberReset)
					.Where(ch => mediaIds.Any(mId => mId == ch.MediumId))
					.AsEnumerable()
					.Where(ch => ch.JobTransferStatusId == JobTransferStatus.Pending
								 || ch.JobTransferStatusId == JobTransferStatus.Transferred
								 || ch.JobTransferStatusId == JobTransferStatus.Edited)
					.Select(ch => ch.Id)
					.ToList();

				entityChangeRepository.PrepareDeleteEntityChanges(changeIds);
			}

			return affectedEntries;
		}

		/// <summary>
		/// Hands the ids of the given transfers to the repository's prepare-delete.
		/// </summary>
		public void DeleteJobTransfers(IEnumerable<JobTransfer> jobTransfers)
		{
			var ids = jobTransfers.Select(jt => jt.Id).ToList();
			jobTransferRepository.PrepareDeleteJobTransfers(ids);
		}

		/// <summary>
		/// Works in two passes: the first finds a handler and its affected entities for each
		/// modified modification and sums a total for progress; the second writes one change per
		/// affected medium, component, Uiu and Vnt device. The optional callback gets (generated so
		/// far, total), first with 0.
		/// </summary>
		public void GenerateChanges(
			System.Collections.Generic.ICollection<IJobModification> jobModifications,
			Action<int, int> setIsBusyHeaderCallback = null)
		{
			int numberOfChanges = 0;
			int numberOfGeneratedChanges = 0;

			var resultSet = new List<Tuple<IJobModification, AffectedEntities, IChangeHandler>>();
			// used in cases where we would have to go accross database to calculate affected computer, which in many cases are unnecessary
			// used for user manager and license manager
			var cachedModifications = new LazyCache<ChangeType, Dictionary<int, AffectedEntities>>(t => new Dictionary<int, AffectedEntities>());

			foreach (var jobModification in jobModifications)
			{
				if (!jobModification.IsModified)
				{
					continue;
				}
				// The handler is picked by entity type and path, then kept with its affected
				// entities in resultSet so the second pass reuses it.
				var changehHandler = changeHandlerManager.GetChangeHandler(jobModification.ModifiedEntityType, jobModification.Path);

				var affectedEntities = GetAffectedEntities(cachedModifications, jobModification, changehHandler);
				resultSet.Add(new Tuple<IJobModification, AffectedEntities, IChangeHandler>(
					jobModification, affectedEntities, changehHandler)
				);

				numberOfChanges += affectedEntities.AffectedComponents.Count();
				numberOfChanges += affectedEntities.AffectedMedia.Count();
			}

			if (setIsBusyHeaderCallback != null)
			{
				setIsBusyHeaderCallback(numberOfGeneratedChanges, numberOfChanges);

			}


			// Group ids come from a generator built over all modifications; every change written
			// for one modification shares its group id.
			ChangeGroupGenerator changeGroupGenerator = new ChangeGroupGenerator(jobModifications);

			foreach (var results in resultSet)
			{
				var jobModification = results.Item1;

				if (!jobModification.IsModified)
				{
					continue;
				}


				var changehHandler = results.Item3;

				var affectedEntities = results.Item2;

				// Taken once per modification, so all changes of one modification share timestamp
				// and login.
				var timeStamp = DateTime.Now;
				var loginName = userManager.GetCurrentUserLogin();
				var groupId = changeGroupGenerator.GetGroupId(jobModification);

				foreach (var medId in affectedEntities.AffectedMedia)
				{
					// Each affected medium gets its own change, with the target id set after the
					// common fields.
					var change = CreateNewEntityChange(changehHandler, groupId, jobModification, loginName, timeStamp);
					change.MediumId = medId;

					entityChangeRepository.InsertOrUpdate(change);

					numberOfGeneratedChanges++;

					if (setIsBusyHeaderCallback != null)
					{
						setIsBusyHeaderCallback(numberOfGeneratedChanges, numberOfChanges);
					}
				}

				foreach (var compId in affectedEntities.AffectedComponents)
				{
					var change = CreateNewEntityChange(changehHandler, groupId, jobModification, loginName, timeStamp);
					change.ElectronicComponentId = compId;

					entityChangeRepository.InsertOrUpdate(change);

					numberOfGeneratedChanges++;

					if (setIsBusyHeaderCallback != null)
					{
						setIsBusyHeaderCallback(numberOfGeneratedChanges, numberOfChanges);
					}
				}

				// Uiu devices get one change each, counted into the progress like media and
				// components.
				foreach (var uiuId in affectedEntities.AffectedUiuDevices)
				{
					var change = CreateNewEntityChange(changehHandler, groupId, jobModification, loginName, timeStamp);

					change.UiuDeviceId = uiuId;

					entityChangeRepository.InsertOrUpdate(change);

					numberOfGeneratedChanges++;

					if (setIsBusyHeaderCallback != null)
					{
						setIsBusyHeaderCallback(numberOfGeneratedChanges, numberOfChanges);
					}

				}

				foreach (var vntId in affectedEntities.AffectedVntDevices)
				{
					var change = CreateNewEntityChange(changehHandler, groupId, jobModification, loginName, timeStamp);

					change.VntDeviceId = vntId;

					entityChangeRepository.InsertOrUpdate(change);

					numberOfGeneratedChanges++;

					if (setIsBusyHeaderCallback != null)
					{
						setIsBusyHeaderCallback(numberOfGeneratedChanges, numberOfChanges);
					}
				}
			}
		}

		/// <summary>
		/// Builds an unsaved change with common fields; the caller sets the target id and stores
		/// it. Values are converted with the invariant culture, so 1.5 is stored as "1.5" whatever
		/// the user's culture, and the locking plan comes from the current user.
		/// </summary>
		EntityChange CreateNewEntityChange(IChangeHandler handler,
			Guid groupId,
			IJobModification modification,
			string loginName,
			DateTime timeStamp)
		{
			var change = entityChangeRepository.CreateNew();

			change.LockingplanId = userManager.GetCurrentLockingplanId();
			change.ChangeTypeId = (int)handler.ChangeType;
			change.ChangeGroupId = groupId;
			change.OriginalValue = Convert.ToString(modification.OriginalValue, CultureInfo.InvariantCulture);
			change.NewValue = Convert.ToString(modification.NewValue, CultureInfo.InvariantCulture);
			change.EntityId = modification.ModificationEntityId;
			change.User = loginName;
			change.TimeStamp = timeStamp;
			return change;
		}


		#region Create Job Transfers

		/// <summary>
		/// Each overload makes a new transfer for a different target, sets that target's id, then
		/// copies the rest from the reference; only this one passes ignoreResetFlag on.
		/// </summary>
		public JobTransfer CreateNewJobTransfer(JobTransfer referenceTransfer, VntDevice vntDevice, bool ignoreResetFlag = false)
		{
			var result = jobTransferRepository.CreateNew();
			result.VntDeviceId = vntDevice.Id;
			return CreateNewJobTransfer(referenceTransfer, result, ignoreResetFlag);
		}

		public JobTransfer CreateNewJobTransfer(JobTransfer referenceTransfer, UiuDevice uiuDevice)
		{
			var result = jobTransferRepository.CreateNew();
			result.UiuDeviceId = uiuDevice.Id;
			return CreateNewJobTransfer(referenceTransfer, result);
		}

		public JobTransfer CreateNewJobTransfer(JobTransfer referenceTransfer, MutationMedium medium)
		{
			var result = jobTransferRepository.CreateNew();
			result.MutationMediumId = medium.Id;
			return CreateNewJobTransfer(referenceTransfer, result);
		}

		public JobTransfer CreateNewJobTransfer(JobTransfer referenceTransfer, Device device)
		{
			var result = jobTransferRepository.CreateNew();
			result.DeviceId = device.Id;
			return CreateNewJobTransfer(referenceTransfer, result);
		}
		public JobTransfer CreateNewJobTransfer(JobTransfer referenceTransfer, ElmDevice elmDevice)
		{
			var result = jobTransferRepository.CreateNew();
			result.ElmDeviceId = elmDevice.Id;
			return CreateNewJobTransfer(referenceTransfer, result);
		}

		/// <summary>
		/// Copies the reference's change list into a new list of the same change objects and starts
		/// the copy as Edited. A device object is copied only when the ids match: a reference on
		/// Vnt device 7 copied to Vnt device 9 keeps no VntDevice.
		/// </summary>
		JobTransfer CreateNewJobTransfer(JobTransfer referenceTransfer, JobTransfer result, bool ignoreResetFlag = false)
		{
			result.Changes = referenceTransfer.Changes
				.ToList();
			result.JobTransferStatusId = JobTransferStatus.Edited;
			result.LockingplanId = referenceTransfer.LockingplanId;
			result.ElectronicComponentId = referenceTransfer.ElectronicComponentId;
			result.ElectronicComponent = referenceTransfer.ElectronicComponent;
			result.JobTypeId = referenceTransfer.JobTypeId;
			result.MediumId = referenceTransfer.MediumId;
			result.Medium = referenceTransfer.Medium;
			if (result.VntDeviceId == referenceTransfer.VntDeviceId)
				result.VntDevice = referenceTransfer.VntDevice;
			if (result.UiuDeviceId == referenceTransfer.UiuDeviceId)
				result.UiuDevice = referenceTransfer.UiuDevice;
			if (result.ElmDeviceId == referenceTransfer.ElmDeviceId)
				result.ElmDevice = referenceTransfer.ElmDevice;
			result.StoredCommands = referenceTransfer.StoredCommands;
			result.IgnoreJobNumber = referenceTransfer.IgnoreJobNumber;
			// The copied job number stays unless the reference is Pending, in which case
			// SetJobNumber replaces it.
			result.JobNumber = referenceTransfer.JobNumber;
			result.TransferTime = DateTime.Now;
			result.User = userManager.GetCurrentUserLogin();

			SetJobNumber(result, referenceTransfer.JobTransferStatusId == JobTransferStatus.Pending, ignoreResetFlag);
			// Stored with InsertOrUpdate after the job number is settled.
			jobTransferRepository.InsertOrUpdate(result);
			return result;
		}


		/// <summary>
		/// Allowed only from Edited, Transferred or WaitForRelease. StoredInJob, Finished,
		/// Cancelled and WaitForRelease stamp FinishedTime; Transferred is allowed only from
		/// Edited; any other target throws. Edited to Transferred works, Transferred to Transferred
		/// throws. The status is set on the object only.
		/// </summary>
		public JobTransfer UpdateJobTransferStatus(JobTransfer jobTransfer, int newState)
		{	
			if (jobTransfer.JobTransferStatusId != JobTransferStatus.Edited &&
				jobTransfer.JobTransferStatusId != JobTransferStatus.Transferred &&
				jobTransfer.JobTransferStatusId != JobTransferStatus.WaitForRelease)
			{
				throw new InvalidOperationException("unsupported job transfer state");
			}

			switch (newState)
			{
				case JobTransferStatus.StoredInJob:
				case JobTransferStatus.Finished:
				case JobTransferStatus.Cancelled:
				case JobTransferStatus.WaitForRelease:

					jobTransfer.FinishedTime = DateTime.Now;
					break;

				case JobTransferStatus.Transferred:

					if(jobTransfer.JobTransferStatusId != JobTransferStatus.Edited)
						throw new InvalidOperationException(string.Format("Unsupported job state change from {0} to {1}.", jobTransfer.JobTransferStatusId, newState));
				
					break;

				default:
					throw new InvalidOperationException(string.Format("Unsupported job state change from {0} to {1}.", jobTransfer.JobTransferStatusId, newState));

			}
			
			jobTransfer.JobTransferStatusId = newState;

			return jobTransfer;
		}

		public JobTransfer UpdateJobTransferStatusByRef(JobTransfer jobTransfer, int newState)
		{
			// Loads the stored transfer by id (First throws if none), copies StoredCommands from
			// the passed object, then applies the status change to the loaded one.
			var dbJobTransfer = jobTransferRepository.GetAll().First(jt => jt.Id == jobTransfer.Id);

			dbJobTransfer.StoredCommands = jobTransfer.StoredCommands;

			return UpdateJobTransferStatus(dbJobTransfer, newState);
		}


		/// <summary>
		/// Only for a new configuration revision: the counter starts from 0 when the job number is
		/// ignored and not overridden, else from the medium, then the component, or 0 for Uiu and
		/// Vnt devices; without any target it throws. It is incremented and wraps to 1 above 65535,
		/// so 65535 gives 1 and 0 is never assigned.
		/// </summary>
		void SetJobNumber(JobTransfer jobTransfer, bool newConfigRevision = false, bool ignoreResetFlag = false)
		{
			if (newConfigRevision)
			{
				int newCounter;

				if (jobTransfer.IgnoreJobNumber && !ignoreResetFlag)
				{
					newCounter = 0;
				}
				else if (jobTransfer.Medium != null)
				{
					newCounter = jobTransfer.Medium.MutationNumber;
				}
				else if (jobTransfer.ElectronicComponent != null)
				{
					newCounter = jobTransfer.ElectronicComponent.MutationNumber;
				}
				else if (jobTransfer.UiuDevice != null
						 || jobTransfer.VntDevice != null)
				{
					newCounter = 0;
				}
				else
				{
					throw new InvalidOperationException("job transfer must have target assigned.");
				}

				newCounter++;
				if (newCounter > 65535)
				{
					newCounter = 1;
				}

				jobTransfer.JobNumber = newCounter;
				// The new number is written back to the medium or component, so the next transfer
				// continues from it; the medium's ignore flag is cleared when ignoreResetFlag is
				// set.
				if (jobTransfer.Medium != null)
				{
					jobTransfer.Medium.MutationNumber = newCounter;
					jobTransfer.IgnoreJobNumber = jobTransfer.IgnoreJobNumber && !ignoreResetFlag;
				}
				else if (jobTransfer.ElectronicComponent != null)
				{
					jobTransfer.ElectronicComponent.MutationNumber = newCounter;
				}
			}
		}

		#endregion

		#region Transfer status handling

		/// <summary>
		/// Item1 is 1 if the medium has any pending change, else 0; Item2 counts distinct job
		/// numbers among its Edited and Transferred transfers. Transfers numbered 3, 3 and 4 give
		/// 2.
		/// </summary>
		public Tuple<int, int> GetUnfinishedJobsCountForMedium(int mediumId)
		{
			
			var pendingChangesAvailable = entityChangeRepository
				.GetAll()
				.Where(c => c.MediumId == mediumId)
				.IsPendingChange()
				.Any();
			
			var jobsWaitingForCompletation = jobTransferRepository
				.AllPlain()
				.Where(tr => tr.MediumId == mediumId
					&& (tr.JobTransferStatusId == JobTransferStatus.Edited
						|| tr.JobTransferStatusId == JobTransferStatus.Transferred))
				.GroupBy(tr => new
				{
					tr.JobNumber
				})
				.Select(grtr => new
				{
					grtr.Key.JobNumber,
					Count = grtr.Count()
				})
				.Count();

			return new Tuple<int, int>(pendingChangesAvailable ? 1 : 0, jobsWaitingForCompletation);
		}

		public IDictionary<int?, Tuple<int, int>> GetAllUnfinishedMediumJobsCounts()
		{
			// Distinct on (MediumId, 1) yields one row per medium with pending changes, so Item1
			// is always 1 for those media.
			var pendingMediumJobsQuery = entityChangeRepository
				.GetAll()
				.IsPendingChange()
				.Where(c => c.MediumId != null)
				.Select(c => new
				{
					c.MediumId,
					Count = 1
				}).Distinct();

			var pendingJobsList = pendingMediumJobsQuery.ToList();

			var waitingMediumJobsQuery = jobTransferRepository
				.AllPlain()
				.Where(tr => tr.MediumId != null
					&& (tr.JobTransferStatusId == JobTransferStatus.Edited
						|| tr.JobTransferStatusId == JobTransferStatus.Transferred))
				.GroupBy(tr => new 
					{ 
						tr.MediumId, 
						tr.JobNumber 
					})
				.Select(grtr => new
				{
					grtr.Key.MediumId,
					grtr.Key.JobNumber,
					Count = grtr.Count()
				});

			// One pass over the (medium, job number) groups adds 1 to Item2 for each; a medium
			// with only waiting transfers gets (0, n). Medium 7 with a pending change and job
			// numbers 3 and 4 ends as (1, 2).
			var result = pendingJobsList.ToDictionary(i => i.MediumId, i => new Tuple<int, int>(i.Count, 0));
			foreach (var waitingJobElem in waitingMediumJobsQuery.ToList())
			{
				if (result.Keys.Contains(waitingJobElem.MediumId))
				{
					result[waitingJobElem.MediumId] = new Tuple<int, int>(result[waitingJobElem.MediumId].Item1, result[waitingJobElem.MediumId].Item2 + 1);
				}
				else
				{
					result.Add(waitingJobElem.MediumId, new Tuple<int, int>(0, 1));
				}
			}
			return result;
		}

		/// <summary>
		/// Same counts as for a medium, keyed by electronic component.
		/// </summary>
		public Tuple<int, int> GetUnfinishedJobsCountForElectronicComponent(int electronicComponentId)
		{
			var pendingChangesAvailable = entityChangeRepository
				.GetAll()
				.Where(c => c.ElectronicComponentId == electronicComponentId)
				.IsPendingChange()
				.Any();

			var jobsWaitingForCompletation = jobTransferRepository
				.AllPlain()
				.Where(tr => tr.ElectronicComponentId == electronicComponentId
					&& (tr.JobTransferStatusId == JobTransferStatus.Edited
						|| tr.JobTransferStatusId == JobTransferStatus.Transferred))
				.GroupBy(tr => new
				{
					tr.JobNumber
				})
				.Select(grtr => new
				{
					grtr.Key.JobNumber,
					Count = grtr.Count()
				})
				.Count();

			return new Tuple<int, int>(pendingChangesAvailable ? 1 : 0, jobsWaitingForCompletation);
		}

		/// <summary>
		/// Deletes every transfer and then every change of the plan one by one through the
		/// repositories.
		/// </summary>
		public void DeleteAllJobsInLockingPlan(int lockingplanId)
		{
			foreach (var transfer in jobTransferRepository.AllForLockingPlan(lockingplanId))
			{
				jobTransferRepository.Delete(transfer.Id);
			}

			foreach (var change in entityChangeRepository.AllForLockingPlan(lockingplanId))
			{
				entityChangeRepository.Delete(change.Id);
			}
		}

		/// <summary>
		/// Pending changes of the device are grouped into built transfers only to reach their
		/// changes; each change is deleted, as no transfer row exists for them.
		/// </summary>
		public void DeleteAllPendingJobTransfersForUiuDevice(int deviceId)
		{
			var changesForDevice = entityChangeRepository
				.GetAllForUiuJobTransfer()
				.Where(ch => ch.UiuDeviceId == deviceId)
				.IsPendingChange()
				.ToList();

			var jobTransfers = CreateJobTransferFromEntityChanges(changesForDevice, 0);

			foreach (var jobTransfer in jobTransfers)
			{
				foreach (var entityChange in jobTransfer.Changes)
				{
					entityChangeRepository.Delete(entityChange.Id);
				}
			}
		}

		public void DeleteAllPendingJobTransfersForVntDevice(int deviceId)
		{
			var changesForDevice = entityChangeRepository
					.GetAllForVntJobTransfer()
					.Where(ch => ch.VntDeviceId == deviceId)
					.IsPendingChange()
					.ToList();

			var jobTransfers = CreateJobTransferFromEntityChanges(changesForDevice, 0);

			foreach (var jobTransfer in jobTransfers)
			{
				foreach (var entityChange in jobTransfer.Changes)
				{
					entityChangeRepository.Delete(entityChange.Id);
				}
			}
		}

		/// <summary>
		/// Built (pending) transfers lose their changes through prepare-delete; persisted Edited or
		/// Transferred ones are set to Cancelled on the object.
		/// </summary>
		public void CancelAllExistingJobsForMedium(int mediumId)
		{
			var jobTransfers = GetJobTransfersForMedium(mediumId);

			var changeIds = new List<int>();

			foreach (var jobTransfer in jobTransfers)
			{
				if (jobTransfer.JobTransferStatusId == JobTransferStatus.Pending)
				{
					changeIds.AddRange(jobTransfer.Changes.Select(ch => ch.Id));
					continue;
				}

				jobTransfer.JobTransferStatusId = JobTransferStatus.Cancelled;
			}

			entityChangeRepository.PrepareDeleteEntityChanges(changeIds.Distinct().ToList());
		}

		/// <summary>
		/// Only persisted transfers are deleted by id, while changes of every transfer, built or
		/// persisted, are deleted.
		/// </summary>
		public void DeleteAllExistingJobsOfMedium(int mediumId)
		{
			var jobTransfers = GetJobTransfersForMedium(mediumId);

			var transferIdList = jobTransfers
				.Where(j => j.JobTransferStatusId != JobTransferStatus.Pending)
				.Select(j => j.Id)
				.ToList();

			var changedIdList = jobTransfers
				.SelectMany(j => j.Changes)
				.Select(ch => ch.Id)
				.Distinct()
				.ToList();

			jobTransferRepository.PrepareDeleteJobTransfers(transferIdList);
			entityChangeRepository.PrepareDeleteEntityChanges(changedIdList);
		}

		public void DeleteAllExistingJobsOfComponent(int componentId)
		{
			// The status list decides which persisted and built transfers of the component are
			// picked up; Pending brings in the built ones.
			var jobTransfers = GetJobTransfersForComponent(new[] { JobTransferStatus.Pending, 3, 2 }, componentId);

			var transferIdList = jobTransfers
				.Where(j => j.JobTransferStatusId != JobTransferStatus.Pending)
				.Select(j => j.Id)
				.ToList();

			var changedIdList = jobTransfers
				.SelectMany(j => j.Changes)
				.Select(ch => ch.Id)
				.Distinct()
				.ToList();

			jobTransferRepository.PrepareDeleteJobTransfers(transferIdList);
			entityChangeRepository.PrepareDeleteEntityChanges(changedIdList);
		}

		public IEnumerable<EntityChange> GetEntityChangesForExport(int lockingPlanId)
		{
			return entityChangeRepository.AllPlainForLockignplan(lockingPlanId).ToList();
		}

		/// <summary>
		/// A null or empty filter returns every change of the plan; otherwise all are loaded and
		/// filtered in memory by status.
		/// </summary>
		public IEnumerable<EntityChange> GetEntityChanges(int[] statusFilter, int lockingPlanId)
		{
			if (statusFilter == null || statusFilter.Length < 1)
			{
				return entityChangeRepository.AllForLockingPlan(lockingPlanId).ToList();
			}
			
			var entityChanges = entityChangeRepository
					.AllForLockingPlan(lockingPlanId).ToList()
					.Where(ch => statusFilter.Contains(ch.JobTransferStatusId))
					.ToList();

			return entityChanges;
		}

		public IEnumerable<JobTransfer> GetJobTransfersForComponent(int[] statusFilter, int componentId)
		{
			var result = GetJobTransfersByParameters(statusFilter, null, componentId);

			// Built transfers get ids above the largest persisted id, so ids in the returned list
			// do not clash; with max 40 the built ones get 41, 42 and so on.
			int maxId = result.Count > 0 ? result.Max(jt => jt.Id) : 0;

			result.AddRange(GetChangesTransferByParameters(statusFilter, maxId, null, componentId));

			return result;
		}

		public IEnumerable<JobTransfer> GetJobTransfersForMedium(int mediumId)
		{
			// Persisted Edited and Transferred transfers of the medium, followed by transfers
			// built from its pending changes.
			var result = jobTransferRepository
				.GetAllForMediumJobTransfer()
				.Where(jt => jt.MediumId == mediumId
					&& (jt.JobTransferStatusId == JobTransferStatus.Edited
						|| jt.JobTransferStatusId == JobTransferStatus.Transferred))
				.ToList();

			int maxId = result.Count > 0 ? result.Max(jt => jt.Id) : 0;
			var changes = entityChangeRepository
				.GetAllForMediumJobTransfer()
				.Where(ch => ch.MediumId == mediumId)
				.IsPendingChange()
				.ToList();

			result.AddRange(CreateJobTransferFromEntityChanges(changes, maxId));

			return result;
		}

		/// <summary>
		/// Uiu devices here only get transfers built from pending changes, numbered from 1.
		/// </summary>
		public IEnumerable<JobTransfer> GetJobTransfersForUiu(int uiuId)
		{
			var changes = entityChangeRepository
				.GetAllForUiuJobTransfer()
				.Where(ch => ch.UiuDeviceId == uiuId)
				.IsPendingChange()
				.ToList();

			return CreateJobTransferFromEntityChanges(changes, 0);
		}

		public IEnumerable<JobTransfer> GetJobTransfersForVnt(int vntId)
		{
			var changes = entityChangeRepository
				.GetAllForVntJobTransfer()
				.Where(ch => ch.VntDeviceId == vntId)
				.IsPendingChange()
				.ToList();

			return CreateJobTransferFromEntityChanges(changes, 0);
		}

		/// <summary>
		/// Transferred transfers of the plan plus transfers built from its pending changes. Any
		/// exception is logged and null is returned, so callers must handle null.
		/// </summary>
		public IEnumerable<JobTransfer> GetJobTransfersInCurrentLockingPlan(int lockingPlanId)
		{
			try
			{
				var jobTransfers = jobTransferRepository.AllForLockingPlan(lockingPlanId)
				.Where(jt => jt.JobTransferStatusId == JobTransferStatus.Transferred)
				.ToList();

				var entityChanges = entityChangeRepository.AllForLockingPlan(lockingPlanId)
				.IsPendingChange()
				.ToList();

				int maxId = jobTransfers.Count > 0 ? jobTransfers.Max(jt => jt.Id) : 0;

				jobTransfers.AddRange(CreateJobTransferFromEntityChanges(entityChanges, maxId));

				return jobTransfers;

			}
			catch (Exception exc)
			{
				logger.Error(string.Format("{0}: GetJobTransfersInCurrentLockingPlan failed. {1}", this, exc));
				return null;
			}
		}

		/// <summary>
		/// Left join on component id: a transfer with no entry point maps to null. ToDictionary
		/// throws on a repeated transfer key, and the catch then logs and returns null.
		/// </summary>
		public IDictionary<JobTransfer, EntryPoint> GetJobTransfersWithEntrypointInCurrentLockingPlan()
		{
			try
			{

				var lpId = userManager.GetCurrentLockingplanId();
				var jobTransfers = GetJobTransfersInCurrentLockingPlan(lpId).CastToList();
				var entryPoints = entryPointRepository.GetEntryPointForElectonicComponents(
					jobTransfers.Select(transfer => transfer.ElectronicComponentId));

				return
					(
						from jt in jobTransfers
						join ep in entryPoints
							on jt.ElectronicComponentId equals ep.ElectronicComponentId into epGroup
						select new { jt, epGroup })
						.SelectMany(
							a => a.epGroup.DefaultIfEmpty(),
							(a, item) => new KeyValuePair<JobTransfer, EntryPoint>(a.jt, item)
						)
						.ToDictionary(p => p.Key, p => p.Value);
			}
			catch (Exception exc)
			{
				logger.Error(string.Format("{0}: GetJobTransfersWithEntrypointInCurrentLockingPlan failed. {1}", this, exc));
				return null;
			}
		}

		public void BulkUpdateJobTransfersDeviceIdNull(int[] statusFilter, int deviceId)
		{
			jobTransferRepository.BulkUpdateJobTransfersDeviceIdNull(statusFilter, deviceId);
		}

		/// <summary>
		/// Persisted and built transfers of the current plan matching the filter, folded into
		/// read-store transfers and paired with the entry points of their components.
		/// </summary>
		public TransferWithEntryPoint GetTransfersEntrypointInCurrentLockingPlan(int[] statusFilter)
		{
			var jobTransfers = GetJobTransfersByParameters(statusFilter, userManager.GetCurrentLockingplanId(), null);

			int maxId = jobTransfers.Count > 0 ? jobTransfers.Max(jt => jt.Id) : 0;

			jobTransfers.AddRange(GetChangesTransferByParameters(statusFilter, maxId, userManager.GetCurrentLockingplanId(), null));

			var transfers = TransformJobTransferAndChangesToTransfers(jobTransfers);

			var entryPoints = entryPointRepository.GetEntryPointForElectonicComponents(
				jobTransfers.Select(transfer => transfer.ElectronicComponentId));

			return new TransferWithEntryPoint {Transfers = transfers, EntryPoints = entryPoints};
		}

		/// <summary>
		/// Edited and Transferred component transfers plus built pending ones, numbered after the
		/// largest persisted id, then folded into read-store transfers.
		/// </summary>
		public IEnumerable<Data.ReadStore.Jobs.Transfer> GetTransfersForComponent(int componentId)
		{
			var jobTransferList = jobTransferRepository
				.GetAllForComponentJobTransfer()
				.Where(jt => jt.ElectronicComponentId == componentId
					&& (jt.JobTransferStatusId == JobTransferStatus.Edited
						|| jt.JobTransferStatusId == JobTransferStatus.Transferred))
				.ToList();

			int maxJobTransferId = jobTransferList.Count > 0 ? jobTransferList.Max(jt => jt.Id) : 0;

			var changesList = entityChangeRepository
				.GetAllForComponentJobTransfer()
				.Where(ch => ch.ElectronicComponentId == componentId)
				.IsPendingChange()
				.ToList();

			jobTransferList.AddRange(CreateJobTransferFromEntityChanges(changesList, maxJobTransferId));

			return TransformJobTransferAndChangesToTransfers(jobTransferList);
		}

		public IEnumerable<Data.ReadStore.Jobs.Transfer> GetTransfersForMedium(int mediumId)
		{
			var jobTransferList = jobTransferRepository
				.GetAllForMediumJobTransfer()
				.Where(jt => jt.MediumId == mediumId
					&& (jt.JobTransferStatusId == JobTransferStatus.Edited
						|| jt.JobTransferStatusId == JobTransferStatus.Transferred))
				.ToList();
			
			int maxJobTransferId = jobTransferList.Count > 0 ? jobTransferList.Max(jt => jt.Id) : 0;

			var changesList = entityChangeRepository
				.GetAllForMediumJobTransfer()
				.Where(ch => ch.MediumId == mediumId)
				.IsPendingChange()
				.ToList();

			jobTransferList.AddRange(CreateJobTransferFromEntityChanges(changesList, maxJobTransferId));

			return TransformJobTransferAndChangesToTransfers(jobTransferList);
		}

		/// <summary>
		/// Only Transferred persisted transfers count for Uiu devices, plus built pending ones.
		/// </summary>
		public IEnumerable<Data.ReadStore.Jobs.Transfer> GetTransfersForUiu(int uiuId)
		{
			var jobTransferList = jobTransferRepository
				.GetAllForUiuJobTransfer()
				.Where(jt => jt.UiuDeviceId == uiuId && jt.JobTransferStatusId == JobTransferStatus.Transferred)
				.ToList();

			int maxJobTransferId = jobTransferList.Count > 0 ? jobTransferList.Max(jt => jt.Id) : 0;

			var changesList = entityChangeRepository
				.GetAllForUiuJobTransfer()
				.Where(ch => ch.UiuDeviceId == uiuId)
				.IsPendingChange()
				.ToList();

			jobTransferList.AddRange(CreateJobTransferFromEntityChanges(changesList, maxJobTransferId));

			return TransformJobTransferAndChangesToTransfers(jobTransferList);
		}

		public IEnumerable<Data.ReadStore.Jobs.Transfer> GetTransfersForVnt(int vntId)
		{
			var jobTransferList = jobTransferRepository
				.GetAllForVntJobTransfer()
				.Where(jt => jt.VntDeviceId == vntId && jt.JobTransferStatusId == JobTransferStatus.Transferred)
				.ToList();

			int maxJobTransferId = jobTransferList.Count > 0 ? jobTransferList.Max(jt => jt.Id) : 0;

			var changesList = entityChangeRepository
				.GetAllForVntJobTransfer()
				.Where(ch => ch.VntDeviceId == vntId)
				.IsPendingChange()
				.ToList();

			jobTransferList.AddRange(CreateJobTransferFromEntityChanges(changesList, maxJobTransferId));

			return TransformJobTransferAndChangesToTransfers(jobTransferList);
		}

		/// <summary>
		/// A built pending transfer becomes its own Transfer filled change by change; a persisted
		/// one is added to the first existing Transfer for which RepresentsJobTransfer holds, else
		/// to a new one. Order matters, since a persisted transfer can only join a Transfer made
		/// earlier in the loop.
		/// </summary>
		IEnumerable<Data.ReadStore.Jobs.Transfer> TransformJobTransferAndChangesToTransfers(
			IEnumerable<JobTransfer> jobTransfers)
		{
			var result = new List<Data.ReadStore.Jobs.Transfer>();

			foreach (var jobTransfer in jobTransfers)
			{
				var filteredJob = jobTransfer;

				if (filteredJob.JobTransferStatusId == JobTransferStatus.Pending)
				{
					var t = new Data.ReadStore.Jobs.Transfer();
					filteredJob.Changes.ForEach2(t.Add);
					result.Add(t);
				}
				else
				{
					var t = result.FirstOrDefault(item => item.RepresentsJobTransfer(filteredJob));

					if (t == null)
					{
						t = new Data.ReadStore.Jobs.Transfer();
						result.Add(t);
					}

					t.Add(filteredJob);
				}
			}

			return result;
		}

		/// <summary>
		/// A componentId of -1 with a locking plan means every component change in that plan; any
		/// id of 0 or more, or no plan, filters by that component. (-1, 5) gives plan 5's component
		/// changes; (-1, null) filters for component -1.
		/// </summary>
		IQueryable<EntityChange> GetChangesQuery(int? lockingPlanId, int? componentId)
		{
			if (componentId.HasValue)
			{
				if (componentId.Value > -1 || !lockingPlanId.HasValue)
				{
					return entityChangeRepository.GetAllForComponentJobTransfer()
						.Where(ch => ch.ElectronicComponentId == componentId.Value);
				}
				
				return entityChangeRepository.GetAllForComponentJobTransfer()
					.Where(ch => ch.LockingplanId == lockingPlanId.Value &&
						ch.ElectronicComponentId != null);
			}
			if (lockingPlanId.HasValue)
			{
				return entityChangeRepository.AllForLockingPlan(lockingPlanId.Value);
			}
			
			return entityChangeRepository.GetAll();
		}

		/// <summary>
		/// Same choice as for changes, except the whole-plan case selects transfers by JobTypeId
		/// ElectronicComponent.
		/// </summary>
		IQueryable<JobTransfer> GetJobTransfersQuery(int? lockingPlanId, int? componentId)
		{
			if (componentId.HasValue)
			{
				if (componentId.Value > -1 || !lockingPlanId.HasValue)
				{
					return jobTransferRepository.GetAllForComponentJobTransfer().Where(jt => jt.ElectronicComponentId == componentId.Value);
				}
				return jobTransferRepository.GetAllForComponentJobTransfer()
					.Where(jt => jt.LockingplanId == lockingPlanId.Value && jt.JobTypeId == JobType.ElectronicComponent);
			}
			if (lockingPlanId.HasValue)
			{
				return jobTransferRepository.AllForLockingPlan(lockingPlanId.Value);
			}
			return jobTransferRepository.GetAll();
		}

		public IEnumerable<JobTransfer> GetJobTransfersForExport(int lockingPlanId)
		{
			// Pending in this list is removed by ApplyFilter, as persisted transfers are never
			// pending.
			int[] statusFilter = new int[] { JobTransferStatus.Cancelled, 5, 4, 2, 3 };

			var query = jobTransferRepository.AllPlain()
				.Where(jt => jt.LockingplanId == lockingPlanId);

			query = ApplyFilter(query, statusFilter);
			
			var jobTransfers = query.ToList();

			// A second query projects each transfer's change ids, and each loaded transfer's
			// Changes is then replaced by stub changes that carry only an Id.
			var mappingSet = query
				.Select(tr => new { Id = tr.Id, ChangeIds = tr.Changes.Select(ec => ec.Id) })
				.ToDictionary(a => a.Id, a => a.ChangeIds);

			jobTransfers.ForEach(jt =>
			{
				IEnumerable<int> changeIds;
				if (mappingSet.TryGetValue(jt.Id, out changeIds))
				{
					jt.Changes = changeIds.ToList(id => new EntityChange()
					{
						Id = id
					});
				}
			});


			return jobTransfers;
		}

		/// <summary>
		/// Persisted transfers matching the filter, then built pending ones if the filter allows
		/// Pending.
		/// </summary>
		public IEnumerable<JobTransfer> GetJobTransfers(int[] statusFilter, int? lockingPlanId)
		{
			var result = GetJobTransfersByParameters(statusFilter, lockingPlanId, null);

			int maxId = result.Count > 0 ? result.Max(jt => jt.Id) : 0;

			result.AddRange(GetChangesTransferByParameters(statusFilter, maxId, lockingPlanId, null));

			return result;
		}

		/// <summary>
		/// Null or empty returns the query unchanged; a filter of only Pending returns an empty
		/// in-memory query, since stored transfers are never pending; otherwise Pending is dropped,
		/// so [Pending, Transferred] filters on Transferred.
		/// </summary>
		IQueryable<JobTransfer> ApplyFilter(IQueryable<JobTransfer> query, int []statusFilter)
		{
			if (statusFilter == null || statusFilter.Length == 0)
			{
				return query;
			}

			if (statusFilter.Length == 1 && statusFilter[0] == JobTransferStatus.Pending)
			{
				return new List<JobTransfer>().AsQueryable();
			}

			var filter = statusFilter.Where(sf => sf != JobTransferStatus.Pending).ToArray();

			return query.Where(jt => filter.Contains(jt.JobTransferStatusId));
		}

		List<JobTransfer> GetJobTransfersByParameters(int[] statusFilter, int? lockingPlanId, int? componentId)
		{
			var query = GetJobTransfersQuery(lockingPlanId, componentId);

			return ApplyFilter(query, statusFilter).ToList();
		}

		/// <summary>
		/// Built pending transfers come back only for a null or empty filter or one containing
		/// Pending; otherwise an empty list.
		/// </summary>
		IEnumerable<JobTransfer> GetChangesTransferByParameters(int[] statusFilter, int maxId, int? lockingPlanId, int? componentId)
		{
			if (statusFilter == null || statusFilter.Length == 0 || statusFilter.Contains(JobTransferStatus.Pending))
			{
				var changes = GetChangesQuery(lockingPlanId, componentId)
					.IsPendingChange()
					.ToList();

				return CreateJobTransferFromEntityChanges(changes, maxId);
			}
			return new List<JobTransfer>();
		}

		/// <summary>
		/// Groups changes by component, medium, Uiu and Vnt id and makes one Pending transfer per
		/// non-null key, in that order, with ids counting on from maxId. With maxId 10, two
		/// components and one medium give 11, 12 and 13. A change with both a medium and a
		/// component id lands in two transfers; the first change of each group supplies the plan
		/// and target object.
		/// </summary>
		IEnumerable<JobTransfer> CreateJobTransferFromEntityChanges(IEnumerable<EntityChange> changes, int maxId)
		{
			var jobTransfers = new List<JobTransfer>();

			var changesByComponent = changes.GroupBy(ch => ch.ElectronicComponentId).ToList();
			var changesByMedium = changes.GroupBy(ch => ch.MediumId).ToList();
			var changesByUiu = changes.GroupBy(ch => ch.UiuDeviceId).ToList();
			var changesByVnt = changes.GroupBy(ch => ch.VntDeviceId).ToList();

			foreach (var group in changesByComponent.Where(group => group.Key != null))
			{
				jobTransfers.Add(new JobTransfer
					{
						Id = ++maxId,
						Changes = group.ToList(),
						ElectronicComponent = group.First().ElectronicComponent,
						ElectronicComponentId = group.Key.Value,
						JobTransferStatusId = JobTransferStatus.Pending,
						JobTypeId = JobType.ElectronicComponent,
						LockingplanId = group.First().LockingplanId,
						IgnoreJobNumber = group.First().ElectronicComponent.IgnoreMutationNumber
					}
				);
			}

			foreach (var group in changesByMedium.Where(group => group.Key != null))
			{
				jobTransfers.Add(new JobTransfer
					{
						Id = ++maxId,
						Changes = group.ToList(),
						Medium = group.First().Medium,
						MediumId = group.Key.Value,
						JobTransferStatusId = JobTransferStatus.Pending,
						JobTypeId = JobType.Medium,
						LockingplanId = group.First().LockingplanId,
						IgnoreJobNumber = group.First().Medium.IgnoreMutationNumber
					}
				);
			}

			foreach (var group in changesByUiu.Where(group => group.Key != null))
			{
				jobTransfers.Add(new JobTransfer
					{
						Id = ++maxId,
						Changes = group.ToList(),
						UiuDevice = group.First().UiuDevice,
						UiuDeviceId = group.Key.Value,
						JobTransferStatusId = JobTransferStatus.Pending,
						JobTypeId = JobType.UiuDevice,
						LockingplanId = group.First().LockingplanId
					}
				);
			}

			foreach (var group in changesByVnt.Where(group => group.Key != null))
			{
				jobTransfers.Add(new JobTransfer
					{
						Id = ++maxId,
						Changes = group.ToList(),
						VntDevice = group.First().VntDevice,
						VntDeviceId = group.Key.Value,
						JobTransferStatusId = JobTransferStatus.Pending,
						JobTypeId = JobType.VntDevice,
						LockingplanId = group.First().LockingplanId
					}
				);
			}

			return jobTransfers;

		}

		/// <summary>
		/// Transferred medium transfers of the current plan; no built pending ones here.
		/// </summary>
		public IEnumerable<JobTransfer> GetActiveMediumJobTransfersInCurrentLockingPlan()
		{
			int lockingPlanId = userManager.GetCurrentLockingplanId();
			return jobTransferRepository
				.GetAllForMediumJobTransfer()
				.Where(jt => jt.LockingplanId == lockingPlanId &&
					jt.JobTypeId == JobType.Medium &&
					jt.JobTransferStatusId == JobTransferStatus.Transferred
				).ToList();
		}

		/// <summary>
		/// Transferred medium transfers of the current plan plus transfers built from its pending
		/// medium changes.
		/// </summary>
		public IEnumerable<JobTransfer> GetUnfinishedMediumJobTransfersInCurrentLockingPlan()
		{
			int lockingPlanId = userManager.GetCurrentLockingplanId();
			var jobTransfers = jobTransferRepository
				.GetAllForMediumJobTransfer()
				.Where(jt => jt.LockingplanId == lockingPlanId &&
					jt.JobTypeId == JobType.Medium &&
					jt.JobTransferStatusId == JobTransferStatus.Transferred
				).ToList();

			var changes = entityChangeRepository
				.GetAllForMediumJobTransfer()
				.Where(ch => ch.LockingplanId == lockingPlanId)
				.Where(ch => ch.MediumId != null)
				.IsPendingChange()
				.ToList();

			int maxId = jobTransfers.Count > 0 ? jobTransfers.Max(jt => jt.Id) : 0;

			jobTransfers.AddRange(CreateJobTransferFromEntityChanges(changes, maxId));

			return jobTransfers;
		}

		/// <summary>
		/// Same as the overload above but for one medium, with no locking plan filter.
		/// </summary>
		public IEnumerable<JobTransfer> GetUnfinishedMediumJobTransfersInCurrentLockingPlan(int mediumId)
		{
			var jobTransfers = jobTransferRepository
				.GetAllForMediumJobTransfer()
				.Where(jt => jt.MediumId == mediumId 
					&& jt.JobTransferStatusId == JobTransferStatus.Transferred
				).ToList();

			var changes = entityChangeRepository
				.GetAllForMediumJobTransfer()
				.Where(ch => ch.MediumId == mediumId)
				.IsPendingChange()
				.ToList();

			int maxId = jobTransfers.Count > 0 ? jobTransfers.Max(jt => jt.Id) : 0;

			jobTransfers.AddRange(CreateJobTransferFromEntityChanges(changes, maxId));

			return jobTransfers;
		}

		public IEnumerable<JobTransfer> GetCompletedMediumJobTransfersInCurrentLockingPlan(int mediumId)
		{
			return jobTransferRepository.GetAllForMediumJobTransfer().Where(jt => jt.MediumId == mediumId && jt.JobTransferStatusId == JobTransferStatus.Finished).ToList();
		}

		public IEnumerable<JobTransfer> GetActiveComponentJobTransfersInCurrentLockingPlan()
		{
			int lockingPlanId = userManager.GetCurrentLockingplanId();
			return jobTransferRepository
				.AllForLockingPlan(lockingPlanId)
				.Where(jt => jt.JobTypeId == JobType.ElectronicComponent &&
					jt.JobTransferStatusId == JobTransferStatus.Transferred
				).ToList();
		}

		/// <summary>
		/// Persisted Transferred or Edited transfers of the device in the current plan, folded into
		/// read-store transfers; devices have no built pending transfers.
		/// </summary>
		public IEnumerable<Data.ReadStore.Jobs.Transfer> GetTransfersForDevice(int deviceId)
		{
			int lockingPlanId = userManager.GetCurrentLockingplanId();
			var jobTransfers = jobTransferRepository
				.GetAll()
				.Where(jt => jt.DeviceId == deviceId && jt.LockingplanId == lockingPlanId && (jt.JobTransferStatusId == JobTransferStatus.Transferred || jt.JobTransferStatusId == JobTransferStatus.Edited));
			return TransformJobTransferAndChangesToTransfers(jobTransfers);
		}

		public IEnumerable<Data.ReadStore.Jobs.Transfer> GetTransfersForElmDevice(int elmDeviceId)
		{
			int lockingPlanId = userManager.GetCurrentLockingplanId();
			var jobTransfers = jobTransferRepository
				.GetAll()
				.Where(jt => jt.ElmDeviceId == elmDeviceId && jt.LockingplanId == lockingPlanId && (jt.JobTransferStatusId == JobTransferStatus.Transferred || jt.JobTransferStatusId == JobTransferStatus.Edited));
			return TransformJobTransferAndChangesToTransfers(jobTransfers);
		}

		public IEnumerable<Data.ReadStore.Jobs.Transfer> GetTransfersForMutationMedium(int mediumId)
		{
			int lockingPlanId = userManager.GetCurrentLockingplanId();
			var jobTransfers = jobTransferRepository
				.GetAll()
				.Where(jt => jt.MutationMediumId == mediumId && jt.LockingplanId == lockingPlanId
					&& (jt.JobTransferStatusId == JobTransferStatus.Transferred || jt.JobTransferStatusId == JobTransferStatus.Edited));
			return TransformJobTransferAndChangesToTransfers(jobTransfers);
		}

		public IEnumerable<JobTransfer> GetActiveJobTransfersForMutationMedium(int mediumId)
		{
			return jobTransferRepository.GetAll().Where(jt => jt.MutationMediumId == mediumId && jt.JobTransferStatusId == JobTransferStatus.Transferred).ToList();
		}



		/// <summary>
		/// A nonzero id loads that persisted transfer with its changes (First throws if missing); 0
		/// asks the repository for pending changes of the given targets.
		/// </summary>
		public IEnumerable<EntityChange> GetEntityChangeItemsForJobTransfer(int jobTransferId, int? mediumId, int? electronicComponentId, int? uiuId, int? vntId)
		{
			if (jobTransferId != 0)
			{
				return jobTransferRepository.GetAll().Where(jt => jt.Id == jobTransferId).Include(jt => jt.Changes).First().Changes;
			}

			return entityChangeRepository.GetAllPendingForJobTransfer(mediumId, electronicComponentId, uiuId, vntId).ToList();
		}
				

		#endregion

		/// <summary>
		/// The refresh argument is ignored; the static map from the static constructor is returned.
		/// </summary>
		public IDictionary<int, string> GetJobTransferStatusIdsAndNames(bool refresh = false)
		{
			return PreloadedJobTransferStatuses;
		}

		public IDictionary<int, string> GetJobTypeIdsAndNames(bool refresh = false)
		{
			return PreloadedJobTypes;
		}
		
		#region fields

		/// <summary>
		/// Injected collaborators, set once in the constructor and shared by every method.
		/// </summary>
		private readonly ICurrentUserManager userManager;
		private readonly IChangeHandlerManager changeHandlerManager;
		private readonly IMediaRepository mediaRepository;
		private readonly IComponentsRepository componentsRepository;
		private readonly IEntryPointRepository entryPointRepository;
		private readonly IJobTransferRepository jobTransferRepository;
		private readonly IEntityChangeRepository entityChangeRepository;
		private readonly IUiuDeviceRepository uiuDeviceRepository;
		private readonly IVntDeviceRepository vntDeviceRepository;
		private readonly ILogger logger;

		#endregion
	}
}
