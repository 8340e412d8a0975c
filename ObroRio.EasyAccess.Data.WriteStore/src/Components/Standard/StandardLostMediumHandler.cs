/*
 * Handles a report that a standard-use medium is lost, all within one mass-edit unit of work.
 * First it removes the medium from the allowed media of each requested component reachable through
 * the locking plan's access profiles, using the RemoveAllowedMedia applier, and bulk-inserts the
 * change records produced for those components. It then resets the medium: options cleared,
 * occupied blocks zeroed, pending jobs deleted, and status set to Lost with person and depot moved
 * to their old-value fields. One SaveChanges call at the end writes the tracked changes. Any
 * exception is returned as a failure response carrying the request id.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore.Appliers.Components;
using ObroRio.EasyAccess.Data.WriteStore.Components.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;
using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components;


namespace ObroRio.EasyAccess.Data.WriteStore.Components.Standard
{
	public class StandardLostMediumHandler : ICommandHandler
	{
		private readonly IUnitOfWorkFactory unitOfWorkFactory;
		private readonly IElectronicComponentEntityChangeGenerator entityChangeGenerator;
		private readonly IElectronicComponentModificationApplier removeAllowedMediaModificationApplier;

		public StandardLostMediumHandler(
			IUnitOfWorkFactory unitOfWorkFactory,
			IElectronicComponentEntityChangeGenerator entityChangeGenerator,
			IStandardModificationApplierFactory applierFactory
			)
		{
			this.unitOfWorkFactory = unitOfWorkFactory;
			this.entityChangeGenerator = entityChangeGenerator;
			// Only the RemoveAllowedMedia entry of the factory's applier map is kept; the factory
			// is not used after construction.
			removeAllowedMediaModificationApplier = applierFactory.CreateApplier()[ElectronicComponentModificationType.RemoveAllowedMedia];
		}

		/// <summary>
		/// Row shape for the raw SQL query below; the property names match the selected columns
		/// ComponentId and Timestamp.
		/// </summary>
		private struct ComponentAccessProfile
		{
			public int ComponentId { get; set; }
			public byte[] Timestamp { get; set; }
		}

		public IResponse Handle(IRequest request)
		{
			try
			{
				var massEditRequest = (StandardLostMediumRequest)request;

				using (IElectronicComponentsMassEditUnitOfWork uow = unitOfWorkFactory.CreateElectronicComponentMassEditUnitOfWork())
				{
					// Change detection is off, so entity states are set explicitly below:
					// Unchanged for the component stubs and Modified for the medium.
					uow.Context.Configuration.AutoDetectChangesEnabled = false;
					uow.Context.Configuration.ValidateOnSaveEnabled = false;

					// One time value is shared by every change generated for this request.
					DateTime executionTime = DateTime.Now;

					// Finds the components reachable through access profiles of this locking plan
					// that hold the lost medium. A component can appear once per matching profile,
					// so repeated components are skipped below.
					var componentAccessProfiles = uow.Context.Database.SqlQuery<ComponentAccessProfile>(" SELECT acap.ComponentId as ComponentId, c.[Timestamp]\r\n                        " +
						"FROM [AccessProfiles].[AccessProfile] ap\r\n                          " +
						"left outer join [AccessProfiles].[Media_AccessProfiles] map on ap.Id = map.AccesProfileId\r\n                          " +
						"left outer join AccessProfiles.AllowedComponents_AccessProfiles acap on acap.AccessProfileId = ap.Id\r\n                          " +
						"left outer join [Components].[Component] c on c.Id = acap.[ComponentId]  \r\n                          " +
						"where ap.LockingplanId = @p0\r\n                          and OwnerTypeId = 2\r\n                          and map.MediumId = @p1\r\n                          and acap.ComponentId is not null",
						massEditRequest.LockingplanId,
						massEditRequest.LostMediumId)
						.ToList();

					var modifiedEntities = new List<EntityModificationsPackage>();
					var handledComponentIds = new HashSet<int>();

					foreach (var componentAccessProfile in componentAccessProfiles)
					{
						// A row is handled only if its component is one of the request's modified
						// entities and has not been seen yet. HashSet.Add returns false on a
						// repeat, and because of the && short-circuit, components that were not
						// requested never enter the set. Example: rows for components 5, 5 and 7
						// with only 5 requested produce one package, for 5.
						if (massEditRequest.ModifiedEntities.Any(x => x.EntityId == componentAccessProfile.ComponentId) &&
							handledComponentIds.Add(componentAccessProfile.ComponentId))
						{
							// This stub carries only the id and row version and is attached as
							// Unchanged, so the applier works on a tracked entity without loading
							// the component.
							var component = new ElectronicComponent { Id = componentAccessProfile.ComponentId, Timestamp = componentAccessProfile.Timestamp };

							var entry = uow.Context.Entry(component);
							entry.State = EntityState.Unchanged;


							// Removes exactly the lost medium id; the second id array is empty.
							var modification = new ElectronicComponentModification(new[] { massEditRequest.LostMediumId }, new int[] { }, ElectronicComponentModificationType.RemoveAllowedMedia);
							// The timestamp bytes are turned into a BigInteger and packaged with
							// the component id and the single modification.
							var entityModificationPackage = new EntityModificationsPackage(componentAccessProfile.ComponentId, new System.Numerics.BigInteger(componentAccessProfile.Timestamp), new[] { modification });
							removeAllowedMediaModificationApplier.ApplyModification(uow, entry, modification);
							modifiedEntities.Add(entityModificationPackage);
						}
					}

					// Each package gets a new ElectronicComponentChangeGroupIdCache, so no cache
					// state is shared between components.
					var entityChanges = modifiedEntities.SelectMany(modifiedEntity =>
						entityChangeGenerator.GenerateChanges(
							uow,
							modifiedEntity,
							new ElectronicComponentChangeGroupIdCache(),
							massEditRequest.LockingplanId,
							massEditRequest.Username,
							executionTime
						).ToArray())
						.ToArray();

					// Change records go in through BulkInsert rather than being added to the
					// context.
					uow.BulkInsert(entityChanges);

					//Handling the lostmedium

					var lostMedium = uow.Context.ElectronicMedia.FirstOrDefault(m => m.Id == massEditRequest.LostMediumId);
					var lostMediumEntry = uow.Context.Entry(lostMedium);

					ClearMediumOptions(lostMediumEntry.Entity);
					ResetOccupiedBlocks(lostMediumEntry.Entity, uow);
					// DeleteJobs must run before UpdateMediumStatus. Both act only while the
					// status is not yet Lost, and UpdateMediumStatus is the step that sets it to
					// Lost. For a medium that is already Lost, neither changes anything.
					DeleteJobs(lostMediumEntry.Entity, uow);
					UpdateMediumStatus(lostMediumEntry.Entity);

					// With automatic change detection off, marking the entry Modified is what
					// makes SaveChanges write the properties changed above.
					lostMediumEntry.State = EntityState.Modified;

					// A single save covers the component changes, the job deletions and the medium
					// updates, with the locking plan id passed along.
					uow.SaveChanges(massEditRequest.LockingplanId);
				}
			}
			catch (Exception e)
			{
				// A failed cast of the request lands here as well, because the cast is inside the
				// try block.
				return new CommandFailResponse(request.RequestId, e);
			}

			return new CommandSuccessResponse(request.RequestId);
		}

		internal static void ClearMediumOptions(StandardUseElectronicMedium lostMedium)
		{
			if (lostMedium != null)
			{
				lostMedium.HasCommunicationFunction = false;
				lostMedium.StartDate.IsActive = false;
				lostMedium.EndDate.IsActive = false;
				lostMedium.DoesCollectBatteryStatus = false;
				lostMedium.DoesCollectEvents = false;
			}
		}

		internal static void UpdateMediumStatus(StandardUseElectronicMedium lostMedium)
		{
			// Person and depot are moved only on the transition to Lost, so calling this again on
			// a medium that is already Lost leaves them untouched.
			if (lostMedium.MediumManagementStatusId != MediaManagementStatus.Lost)
			{
				UpdatePersonAndDepot(lostMedium);

				lostMedium.MediumManagementStatusId = MediaManagementStatus.Lost;
			}
		}

		internal static void ResetOccupiedBlocks(StandardUseElectronicMedium lostMedium, IUnitOfWork uow)
		{
			if (lostMedium != null)
			{
				// The capacity record is loaded by MediumCapacityId and assigned to the medium so
				// that its occupied block count can be reset.
				lostMedium.MediumCapacity = uow.Context
					.MediaCapacities
					.FirstOrDefault(mc => mc.Id == lostMedium.MediumCapacityId);

				lostMedium.MediumCapacity.OccupiedBlocks = 0;
			}
		}

		internal static void DeleteJobs(StandardUseElectronicMedium lostMedium, IUnitOfWork uow)
		{
			// Deletes only jobs still to be sent or on a device, as the job manager does for a
			// lost medium, then changes for this medium that belong to no job transfer. Other
			// jobs are kept.
			if (lostMedium.MediumManagementStatusId != MediaManagementStatus.Lost)
			{
				var filteredJobTransfers = uow.Context.JobTransfers
					.Where(jt =>
						jt.MediumId == lostMedium.Id &&
						(jt.JobTransferStatusId == JobTransferStatus.Edited ||
						 jt.JobTransferStatusId == JobTransferStatus.Transferred))
					.ToList();

				foreach (var jobTransfer in filteredJobTransfers)
				{
					uow.Context.Entry(jobTransfer).State = EntityState.Deleted;
				}

				var filteredEntityChanges = uow.Context.EntityChanges
					.Where(ec => ec.MediumId == lostMedium.Id &&
					             !ec.JobTransfers.Any())
					.ToList();

				foreach (var entityChange in filteredEntityChanges)
				{
					uow.Context.Entry(entityChange).State = EntityState.Deleted;
				}
			}
		}

		private static void UpdatePersonAndDepot(StandardUseElectronicMedium lostMedium)
		{
			//Save the old depot if it changed and a new one has been defined 
			if (lostMedium.OldDepotId != lostMedium.DepotId && lostMedium.DepotId != null)
			{
				lostMedium.OldDepotId = lostMedium.DepotId;
			}

			//Save the old depot place if it changed and a new one has been defined 
			if (lostMedium.OldDepotPlace != lostMedium.DepotPlace && lostMedium.DepotPlace != null)
			{
				lostMedium.OldDepotPlace = lostMedium.DepotPlace;
			}

			//Save the old person if it changed and a new one has been defined 
			if (lostMedium.OldPersonId != lostMedium.PersonId && lostMedium.PersonId != null)
			{
				lostMedium.OldPersonId = lostMedium.PersonId;
			}

			// Runs after the old values are stored. Example: DepotId 3 with OldDepotId 1 ends with
			// OldDepotId 3 and DepotId null; if DepotId was already null, OldDepotId keeps its
			// value.
			lostMedium.DepotId = null;
			lostMedium.DepotPlace = null;
			lostMedium.PersonId = null;
		}
	}
}
