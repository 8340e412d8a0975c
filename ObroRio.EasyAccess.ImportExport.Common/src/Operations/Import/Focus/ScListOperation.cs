/*
 * Links each medium's own access profile to the electronic components whose cylinder codes the XML
 * lists for that medium. Execute reads the lists, loads medium-to-profile and component lookups
 * for the locking plan in one unit of work, and joins them in memory. It then bulk-inserts all
 * link rows in a second unit of work. ExecuteNachImport covers media recorded in shared data as
 * newly created: it loads each one's profile and adds missing components batch by batch, saving
 * after each batch.
 */
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Import;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media.StandardFocus;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Focus
{
	public class ScListOperation : UpgradeDeleteEntitiesOperationBase<AccessProfile>
	{
		private const short ScListBatchCapacity = 20;

		public ScListOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider) : base(register, serviceProvider) { }

		public override void Execute(XElement element)
		{
			Register.OnBegin();

			var itemsToImport = ServiceProvider.SerializerFactory.Resolve<IScListXmlSerializer>(ServiceProvider.LockingPlanInfo.Philosophy).ReadMediaAccessProfiles(element).ToArray();

			if (!itemsToImport.Any())
			{
				// Nothing to import, so the run ends with the counters as they stand.
				Register.OnEnd(Counter, FailedCounter);
				return;
			}

			MediumAccessProfile[] mediaAccessProfiles;
			ElectronicComponentInfo[] electronicComponents;
			List<AccessProfileAllowedComponent> mediumAllowedComponents;

			using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
			{
				// Loaded once so the per-item loop does no queries; for each medium the first
				// profile owned by the medium itself is taken.
				mediaAccessProfiles = unitOfWork.Context.ElectronicMedia
					.Where(m => m.LockingplanId == LockingPlanId)
					.Select(m => new { MediumCode = m.MediumCode, AccessProfile = m.AccessProfiles.FirstOrDefault(a => a.OwnerTypeId == AccessProfileOwnerType.Medium) })
					.Select(x => new MediumAccessProfile
					{
						MediumCode = x.MediumCode,
						AccessProfileId = x.AccessProfile.Id
					})
					.ToArray();

				electronicComponents = unitOfWork.Context.ElectronicComponents
				   .Where(c => c.LockingplanId == LockingPlanId)
				   .Select(c => new ElectronicComponentInfo { Id = c.Id, CylinderCode = c.CylinderCode })
				   .ToArray();
			}

			mediumAllowedComponents = new List<AccessProfileAllowedComponent>();

			foreach (var mediumComponentsList in itemsToImport)
			{
				try
				{
					// Linear scan, so if a medium code repeats only its first entry is used.
					var mediumAccessProfile = mediaAccessProfiles.FirstOrDefault(m => m.MediumCode == mediumComponentsList.MediumCode);

					if (mediumAccessProfile == null)
					{
						Register.Warn("Cannot find medium - LPid:{0}, MC: {1}", ServiceProvider.LockingPlanInfo.Id, mediumComponentsList.MediumCode);
						continue;
					}

					// Inner join, so cylinder codes without a component in this plan are dropped
					// silently. For example, codes [5, 7] with only code 5 present as component 12
					// give one row (profile, 12).
					var allowedComponents = mediumComponentsList.CylinderCodes
						.Join(electronicComponents,
							cc => cc,
							ec => ec.CylinderCode,
							(cc, ec) => new AccessProfileAllowedComponent { AccessProfileId = mediumAccessProfile.AccessProfileId, ElectronicComponentId = ec.Id })
						.ToArray();

					mediumAllowedComponents.AddRange(allowedComponents);
				}
				catch (Exception e)
				{
					Register.OnFailure(e);
					// Counts one failed medium. If the insert below fails, this count is replaced
					// by the row count.
					FailedCounter++;
				}
			}

			using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
			{
				try
				{
					// All link rows go in one insert; Counter reports rows, not media.
					unitOfWork.BulkInsert(mediumAllowedComponents);
					unitOfWork.SaveChanges();
					Counter = mediumAllowedComponents.Count;
				}
				catch (Exception e)
				{
					Register.OnFailure(e);
					// The whole insert failed, so every pending row counts as failed.
					FailedCounter = mediumAllowedComponents.Count;
				}
			}

			Register.OnEnd(Counter, FailedCounter);
		}

		public override void ExecuteNachImport(XElement element)
		{
			// Item1 is matched as a medium code and Item2 as an access profile id.
			var newMcAndAps = ServiceProvider.SharedData.GetNewMediaIds();

			if (!newMcAndAps.Any())
			{ return; }

			int counter = 0;
			int failedCounter = 0;
			var lockingPlan = ServiceProvider.LockingPlanInfo;

			Register.OnBegin();
			// ToDictionary throws if the XML lists a medium code twice.
			var cls = ServiceProvider.SerializerFactory.Resolve<IScListXmlSerializer>(lockingPlan.Philosophy)
								  .ReadMediaAccessProfiles(element)
								  .ToDictionary(d => d.MediumCode, d => d.CylinderCodes);
			foreach (var newMcAndAp in newMcAndAps)
			{
				int[] cylinderCodes;
				if (!cls.TryGetValue(newMcAndAp.Item1, out cylinderCodes))
				{ continue; }

				// Each medium gets its own unit of work, so a failure stays within that medium's
				// changes.
				using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
				{
					var accessProfile = unitOfWork.Context.AccessProfiles
											.Include(a => a.AllowedComponents)
											.SingleOrDefault(a => a.Id == newMcAndAp.Item2);
					if (accessProfile == null)
					{ continue; }
					// Each batch of cylinder codes is resolved with one query, which keeps the
					// query's code list small.
					var batches = cylinderCodes.GenerateBatches(20);
					foreach (var batch in batches)
					{
						var srcComponents = unitOfWork.Context.ElectronicComponents
											.Where(
											m => m.LockingplanId == lockingPlan.Id && batch.Contains(m.CylinderCode)
										).ToList();
						if (!srcComponents.Any())
						{ continue; }
						// Skipping components already allowed avoids adding the same link twice.
						var added = srcComponents.Where(c => !accessProfile.AllowedComponents.Contains(c)).ToList();
						added.ForEach(accessProfile.AllowedComponents.Add);
						try
						{
							unitOfWork.SaveChanges();
							// Adds the number of codes in the batch, including codes that matched
							// no component or were already allowed.
							counter += batch.Count;
						}
						catch (Exception e)
						{
							Register.OnFailure(e);
							failedCounter += batch.Count;
							// Removing the batch's additions from the tracked collection keeps the
							// next batch's SaveChanges from retrying them.
							added.ForEach(c => accessProfile.AllowedComponents.Remove(c));
						}
					}
				}
			}
			Register.OnEnd(counter, failedCounter);
		}

		/// <summary>
		/// Supplies the access profile set to the base operation.
		/// </summary>
		protected override IDbSet<AccessProfile> GetDbSet(Data.DataLayer.Contexts.ISoltaTra context)
		{
			return context.AccessProfiles;
		}

		/// <summary>
		/// Projection holding only the medium code and its profile id needed for the lookup.
		/// </summary>
		private class MediumAccessProfile
		{
			public int MediumCode { get; set; }
			public int AccessProfileId { get; set; }
		}

		/// <summary>
		/// Projection holding only the component id and cylinder code used by the join.
		/// </summary>
		private class ElectronicComponentInfo
		{
			public int Id { get; set; }
			public int CylinderCode { get; set; }
		}
	}
}
