/*
 * Marks a medium lost within one mass-edit unit of work. First it queries the components allowed
 * through owner-type-2 access profiles that contain the medium, attaches each as a stub holding
 * only its id and timestamp, applies a RemoveAllowedMedia modification, and bulk-inserts the
 * generated change records. Next it applies the AddDeniedMedia modifications carried by the
 * request, reusing stubs the first step already attached, and bulk-inserts their changes. Last it
 * deletes the medium's access-profile links with raw SQL, clears its options, occupied blocks and
 * pending jobs, moves its person and depot into the old fields, sets it Lost and saves once.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Components.Focus
{
	using System;
	using System.Linq;
	using GalleTec.Utility.Core;
	using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
	using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
	using ObroRio.EasyAccess.Data.Model.Components;
	using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components;
	using ObroRio.EasyAccess.Data.WriteStore.Modifications;
	using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

	/// <summary>
	/// Revokes a lost medium's rights on every component that grants them, records change jobs,
	/// clears the medium's options and jobs, and marks it lost, all in one unit of
	/// work.
	/// </summary>
	public class FocusLostMediumHandler : ICommandHandler
	{
		/// <summary>
		/// Row shape for the SqlQuery at the start of Handle: the property names match the column
		/// names ComponentId and Timestamp, which is how SqlQuery maps the result columns.
		/// </summary>
		private struct ComponentAccessProfile
		{
			public int ComponentId { get; set; }

			/// <summary>
			/// The component's Timestamp column bytes; they go onto the attached stub and are
			/// converted to a BigInteger for the change package.
			/// </summary>
			public byte[] Timestamp { get; set; }
		}

		private readonly IUnitOfWorkFactory unitOfWorkFactory;

		private readonly IElectronicComponentEntityChangeGenerator entityChangeGenerator;

		/// <summary>
		/// Both appliers are looked up once in the constructor and reused on every Handle call.
		/// </summary>
		private readonly Appliers.Components.IElectronicComponentModificationApplier addDeniedMediaModificationApplier;

		private readonly Appliers.Components.IElectronicComponentModificationApplier removeAllowedMediaModificationApplier;

		public FocusLostMediumHandler(
			IUnitOfWorkFactory unitOfWorkFactory,
			IElectronicComponentEntityChangeGenerator entityChangeGenerator,
			IFocusModificationApplierFactory applierFactory)
		{
			this.unitOfWorkFactory = unitOfWorkFactory;
			this.entityChangeGenerator = entityChangeGenerator;

			// CreateApplier is called once per lookup; the focus factory has to map both
			// AddDeniedMedia and RemoveAllowedMedia, or building the handler fails.
			this.addDeniedMediaModificationApplier = applierFactory.CreateApplier()[ElectronicComponentModificationType.AddDeniedMedia];
			this.removeAllowedMediaModificationApplier = applierFactory.CreateApplier()[ElectronicComponentModificationType.RemoveAllowedMedia];
		}

		/// <summary>
		/// Handles a FocusLostMediumRequest.
		/// 
		/// NOTE: This is a highly optimized implementation, to improve performance only few Db interactions are made, changes are ensured by merger and concurrency
		/// check mechanisms. If you are changing this, test it rigorously, because concurrency and atomicity is a critical issue.
		/// </summary>
		/// <param name="request">The FocusLostMediumRequest instance.</param>
		public IResponse Handle(IRequest request)
		{
			try
			{
				// A request of any other type makes this cast throw, and the catch below turns
				// that into a fail response.
				var massEditRequest = (FocusLostMediumRequest)request;

				using (IElectronicComponentsMassEditUnitOfWork uow = this.unitOfWorkFactory.CreateElectronicComponentMassEditUnitOfWork())
				{
					// With change detection off, EF does not scan tracked entities, so changes are
					// tracked through the entry states set explicitly below; skipping validation
					// lets stubs that hold only Id and Timestamp be saved.
					uow.Context.Configuration.AutoDetectChangesEnabled = false;
					uow.Context.Configuration.ValidateOnSaveEnabled = false;

					// One timestamp is shared by every change record generated in both batches.
					DateTime executionTime = DateTime.Now;
					// Finds components allowed through the owner-type-2 access profiles that
					// contain the lost medium; profiles without components are skipped and each
					// component is returned once.
					var accessProfiles = uow
						.Context
						.Database
						.SqlQuery<ComponentAccessProfile>(
						@" SELECT DISTINCT acap.ComponentId as ComponentId, c.[Timestamp]
                        FROM [AccessProfiles].[AccessProfile] ap
                          left outer join [AccessProfiles].[Media_AccessProfiles] map on ap.Id = map.AccesProfileId
                          left outer join AccessProfiles.AllowedComponents_AccessProfiles acap on acap.AccessProfileId = ap.Id
                          left outer join [Components].[Component] c on c.Id = acap.[ComponentId]  
                          where ap.LockingplanId = @p0
                          and OwnerTypeId = 2
                          and map.MediumId = @p1
                          and acap.ComponentId is not null",
						massEditRequest.LockingplanId,
						massEditRequest.LostMediumId)

						.ToList();

					// ToArray runs the attach-and-apply lambda exactly once, before the bulk
					// insert and before the Local lookup further down reads these stubs.
					var unionedChanges = accessProfiles.Select(
						accessProfile =>
						{
							// we tolerate for the time when some other user modified and selected again the component to modify
							var id = new ElectronicComponent
							{
								Id = accessProfile.ComponentId,
								Timestamp = accessProfile.Timestamp,
							};
							var ec = uow.Context.Entry(id);
							// Setting Unchanged attaches the stub without loading the row, and the
							// queried Timestamp stays as its original value.
							ec.State = System.Data.Entity.EntityState.Unchanged;

							// Wraps the lost medium's id in the first array and leaves the second
							// array empty.
							var package = new ElectronicComponentModification(
								new[] { massEditRequest.LostMediumId },
								new int[0],
								ElectronicComponentModificationType.RemoveAllowedMedia);
							// Package for the change generator: the component id, the timestamp
							// bytes read as a BigInteger, and the single modification.
							var model = new EntityModificationsPackage(
								accessProfile.ComponentId,
								new System.Numerics.BigInteger(accessProfile.Timestamp),
								new[] { package });
							this.removeAllowedMediaModificationApplier.ApplyModification(uow, ec, package);
							return model;
						}).ToArray();

					// Each component gets its own ElectronicComponentChangeGroupIdCache, so no
					// cache is shared across components.
					var changes =
						unionedChanges
							.SelectMany(modifiedEntity => this.entityChangeGenerator.GenerateChanges(
								uow,
								modifiedEntity,
								new ElectronicComponentChangeGroupIdCache(),
								massEditRequest.LockingplanId,
								massEditRequest.Username,
								executionTime))
							.ToArray();

					uow.BulkInsert(changes);

					// Only the first AddDeniedMedia modification of each package is applied here,
					// but every package, with all its modifications, still goes to the change
					// generator below.
					foreach (var modifiedEntity in massEditRequest.ModifiedEntities)
					{
						var addChange = modifiedEntity.Changes.OfType<ElectronicComponentModification>()
							.FirstOrDefault(m => m.ModificationType == ElectronicComponentModificationType.AddDeniedMedia);

						if (addChange != null)
						{
							// A component the profiles above already attached is taken from the context, as a
							// second stub with its key would conflict.
							var component = uow.Context.ElectronicComponents.Local.FirstOrDefault(c => c.Id == modifiedEntity.EntityId)
								?? new ElectronicComponent { Id = modifiedEntity.EntityId, Timestamp = modifiedEntity.Timestamp.ToByteArray() };
							var dbEntity = uow.Context.Entry(component);

							// An entry already tracked as Added keeps that state; a new stub is
							// attached as Unchanged.
							if (dbEntity.State != System.Data.Entity.EntityState.Added)
							{
								dbEntity.State = System.Data.Entity.EntityState.Unchanged;
							}

							this.addDeniedMediaModificationApplier.ApplyModification(uow, dbEntity, addChange);
						}
					}

					// This second batch covers the request's own packages, separate from the
					// component batch inserted above.
					changes =
						massEditRequest.ModifiedEntities
							.SelectMany(modifiedEntity => this.entityChangeGenerator.GenerateChanges(
								uow,
								modifiedEntity,
								new ElectronicComponentChangeGroupIdCache(),
								massEditRequest.LockingplanId,
								massEditRequest.Username,
								executionTime))
							.ToArray();

					uow.BulkInsert(changes);

					var lostMedium = uow.Context.ElectronicMedia
						.FirstOrDefault(m => m.Id == massEditRequest.LostMediumId);

					// A medium id that is not found gives null here, and the resulting exception
					// ends in a fail response.
					var entry = uow.Context.Entry(lostMedium);

					// These raw SQL deletes run on the database at once, before SaveChanges.
					this.RemoveAccessProfileAssociations(entry.Entity, uow);
					this.ClearMediumOptions(entry.Entity);
					// The order matters: DeleteJobs and UpdateMediumStatus both test the status
					// before it is set to Lost, so UpdateMediumStatus must stay last.
					this.ResetOccupiedBlocks(entry.Entity, uow);
					this.DeleteJobs(entry.Entity, uow);

					this.UpdateMediumStatus(entry.Entity);
					// Marking the entry Modified flags all of its scalar properties, so the whole
					// medium row is written even though change detection is off.
					entry.State = System.Data.Entity.EntityState.Modified;

					uow.SaveChanges(massEditRequest.LockingplanId);
				}
			}
			catch (Exception exception)
			{
				// Any exception, including a failed cast, query or save, comes back as a response
				// instead of being thrown; the using block has already disposed the unit of work.
				return new CommandFailResponse(request.RequestId, exception);
			}

			return new CommandSuccessResponse(request.RequestId);
		}

		/// <summary>
		/// The first delete removes every allowed component from the owner-type-1 profiles in this
		/// locking plan that hold the medium. The second delete removes only the medium's own links
		/// to owner-type-2 profiles: if media 5 and 7 share a profile and 5 is lost, only the row
		/// for 5 goes. The WHERE on ap columns drops unmatched rows, so the left joins act as inner
		/// joins.
		/// </summary>
		private void RemoveAccessProfileAssociations(Model.Media.StandardUseElectronicMedium lostMedium, IUnitOfWork uow)
		{
			uow.Context.Database.ExecuteSqlCommand(
								 @"DELETE FROM AccessProfiles.AllowedComponents_AccessProfiles
                  WHERE AccessProfileId IN (
                    SELECT AccesProfileId
                    FROM AccessProfiles.Media_AccessProfiles map
                    LEFT OUTER JOIN AccessProfiles.AccessProfile ap on ap.Id = map.AccesProfileId
                    WHERE ap.OwnerTypeId = 1 
                    AND ap.LockingplanId = @p0 
                    AND MediumId = @p1)",
								 lostMedium.LockingplanId,
								 lostMedium.Id);

			uow.Context.Database.ExecuteSqlCommand(
								 @"DELETE FROM AccessProfiles.Media_AccessProfiles
                  WHERE AccesProfileId IN (
                    SELECT AccesProfileId
                    FROM AccessProfiles.Media_AccessProfiles map
                    LEFT OUTER JOIN AccessProfiles.AccessProfile ap on map.AccesProfileId = ap.Id
                    WHERE ap.OwnerTypeId = 2 
                    AND ap.LockingplanId = @p0 
                    AND map.MediumId = @p1)
                  AND MediumId = @p1",
								 lostMedium.LockingplanId,
								 lostMedium.Id);
		}

		/// <summary>
		/// Switches off communication, the start and end date limits and battery and event
		/// collection; StartDate and EndDate must be non-null.
		/// </summary>
		private void ClearMediumOptions(Model.Media.StandardUseElectronicMedium lostMedium)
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

		/// <summary>
		/// Runs only on the first loss report: person and depot move to the old fields and the
		/// status becomes Lost; later reports change nothing here.
		/// </summary>
		private void UpdateMediumStatus(Model.Media.StandardUseElectronicMedium lostMedium)
		{
			if (lostMedium.MediumManagementStatusId != Model.Media.MediaManagementStatus.Lost)
			{
				this.UpdatePersonAndDepot(lostMedium);

				lostMedium.MediumManagementStatusId = Model.Media.MediaManagementStatus.Lost;
			}
		}

		private void ResetOccupiedBlocks(Model.Media.StandardUseElectronicMedium lostMedium, IUnitOfWork uow)
		{
			if (lostMedium != null)
			{
				// Loads the capacity by its id; if no capacity row matches, the next line throws
				// and the handler returns a fail response.
				lostMedium.MediumCapacity = uow.Context.MediaCapacities.FirstOrDefault(mc => mc.Id == lostMedium.MediumCapacityId);
				lostMedium.MediumCapacity.OccupiedBlocks = 0;
			}
		}

		private void DeleteJobs(Model.Media.StandardUseElectronicMedium lostMedium, IUnitOfWork uow)
		{
			// Runs only on the first loss report; a medium already marked lost keeps its
			// jobs.
			if (lostMedium.MediumManagementStatusId != Model.Media.MediaManagementStatus.Lost)
			{
				// Delete adding jobs
				foreach (var jobeTransfer in
					uow.Context.JobTransfers
					.Where(jt => jt.MediumId == lostMedium.Id
					&& (jt.JobTransferStatusId == Model.Jobs.JobTransferStatus.Transferred
					|| jt.JobTransferStatusId == Model.Jobs.JobTransferStatus.Edited))
					.ToList())
				{
					// Only transfers in Transferred or Edited status are deleted; transfers in any
					// other status stay.
					uow.Context.Entry(jobeTransfer).State = System.Data.Entity.EntityState.Deleted;
				}

				// Delete orphaned removing jobs (grouping jobs) that are created by FocusComponentHandler
				foreach (var entityChange in
					uow.Context.EntityChanges
					.Where(ec => ec.MediumId == lostMedium.Id && !ec.JobTransfers.Any())
					.ToList())
				{
					// The filter runs in the database, where the transfers marked Deleted above
					// still exist until the save, so only changes that had no transfers before
					// this call match.
					uow.Context.Entry(entityChange).State = System.Data.Entity.EntityState.Deleted;
				}
			}
		}

		/// <summary>
		/// Each current value is copied to its old field only if it differs from the old field and
		/// is not null, and then all three are cleared. Example: DepotId 4 and OldDepotId 2 give
		/// OldDepotId 4 and DepotId null, while DepotId null keeps OldDepotId at 2.
		/// </summary>
		private void UpdatePersonAndDepot(Model.Media.StandardUseElectronicMedium lostMedium)
		{
			if (lostMedium.OldDepotId != lostMedium.DepotId)
			{
				if (lostMedium.DepotId != null)
				{
					lostMedium.OldDepotId = lostMedium.DepotId;
				}
			}

			if (lostMedium.OldDepotPlace != lostMedium.DepotPlace)
			{
				if (lostMedium.DepotPlace != null)
				{
					lostMedium.OldDepotPlace = lostMedium.DepotPlace;
				}
			}

			if (lostMedium.OldPersonId != lostMedium.PersonId)
			{
				if (lostMedium.PersonId != null)
				{
					lostMedium.OldPersonId = lostMedium.PersonId;
				}
			}

			lostMedium.DepotId = null;
			lostMedium.DepotPlace = null;
			lostMedium.PersonId = null;
		}
	}
}
