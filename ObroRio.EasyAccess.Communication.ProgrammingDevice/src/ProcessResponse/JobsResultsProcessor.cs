/*
 * Applies the results reported back by a programming device to the locking-plan database, using a
 * single tracking lifetime scope and one unit of work per batch. ProcessJobResults loads the
 * active job transfers once. For each result it follows one of three paths: successful remote
 * results finish the matching transfers, successful local results on component processors import
 * or replace a component, and failures flag the transfer and add an entry to the error report. It
 * then saves with a concurrency retry loop and announces imported or replaced components through
 * the messenger.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using Autofac;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.Job.CommandResponses;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Component;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.DataLayer.ModelExtensions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.Transactions;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Common.Localization.Presentation.Jobs;
using ObroRio.EasyAccess.Common.Localization.Services;
using GalleTec.Utility.Core.Collections;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse
{
	/// <summary>
	/// Derived classes choose medium or component handling through IsMediumJob and call
	/// ProcessJobResults with the results of one device run.
	/// </summary>
	public abstract class JobsResultsProcessor
	{
		private readonly ISeaDevice seaDevice;
		private readonly ILoggingManager loggingManager;
		private readonly IJobErrorReport jobErrorReport;
		private readonly ILifetimeScope scope;
		/// <summary>
		/// Both fields are set only inside ProcessJobResults, so FindJob and CreateComponent depend
		/// on being reached from there after that assignment.
		/// </summary>
		private ICurrentUserManager userManager;
		private IMessenger messenger;

		protected abstract bool IsMediumJob { get; }

		protected JobsResultsProcessor(ISeaDevice seaDevice, ILoggingManager loggingManager, IJobErrorReport jobErrorReport, ILifetimeScope scope)
		{
			if (seaDevice == null)
			{
				throw new ArgumentNullException("seaDevice");
			}
			if (jobErrorReport == null)
			{
				throw new ArgumentNullException("jobErrorReport");
			}
			this.seaDevice = seaDevice;
			this.loggingManager = loggingManager;
			this.jobErrorReport = jobErrorReport;
			this.scope = scope;
		}

		/// <summary>
		/// When mutationMediumId is given, failures are matched by mutation medium rather than by
		/// device, get a generic error text, and transferred jobs are not moved to WaitForRelease.
		/// </summary>
		protected void ProcessJobResults(IList<JobResult> results, int? mutationMediumId = null)
		{
			using (ILifetimeScope lifetimeScope = scope.BeginLifetimeScopeWithTracking())
			{
				IUnitOfWork unitOfWork = lifetimeScope.Resolve<IUnitOfWork>();
				var componentsFirmware = lifetimeScope.Resolve<IComponentsFirmware>();
				IComponentsManager transactionComponentsManager = lifetimeScope.Resolve<IComponentsManager>();
				var transactionMediaManager = lifetimeScope.Resolve<IMediaManager>();
				var transactionJobManager = lifetimeScope.Resolve<IJobManager>();
				userManager = lifetimeScope.Resolve<ICurrentUserManager>();
				messenger = lifetimeScope.Resolve<IMessenger>();
				var importedComponents = new List<ElectronicComponent>();
				var replacedComponents = new List<ElectronicComponent>();
				// The transfer list is loaded once, and every helper filters this same in-memory
				// list, so status changes made for one result are seen by later results in the
				// batch.
				List<JobTransfer> jobs = IsMediumJob ? transactionJobManager.GetActiveMediumJobTransfersInCurrentLockingPlan().CastToList<JobTransfer>() : transactionJobManager.GetActiveComponentJobTransfersInCurrentLockingPlan().CastToList<JobTransfer>();
				// The report is cleared before the loop so that it holds only this batch's
				// failures when WriteToFile runs.
				jobErrorReport.Clear();
				foreach (JobResult result in results)
				{
					if (result.Result)
					{
						// Successful local results go through the component import path only on
						// component processors; on medium processors they are ignored.
						if (result.IsRemoteSource)
						{
							ProcessRemoteJobResult(jobs, result, transactionJobManager);
						}
						else if (!IsMediumJob)
						{
							ProcessSepJobResult(result, transactionComponentsManager, transactionMediaManager, componentsFirmware, importedComponents, replacedComponents);
						}
					}
					else
					{
						ProcessJobFailure(mutationMediumId, jobs, result);
					}
				}
				// Runs after all results are applied, so only transfers on this device that no
				// result finished are still Transferred and move to WaitForRelease.
				if (!mutationMediumId.HasValue)
				{
					MarkJobsAsDeleted(transactionJobManager, jobs);
				}
				jobErrorReport.WriteToFile();
				bool retry;
				do
				{
					retry = false;
					try
					{
						unitOfWork.SaveChanges();
					}
					catch (DbUpdateConcurrencyException e)
					{
						// On a conflict the entry is rebased on the current database row, and only
						// the fields this processor writes are reapplied. Other columns keep the
						// concurrent values, and SaveChanges is attempted again.
						retry = true;
						var entry = e.Entries.Single();
						var entity = entry.CurrentValues.ToObject();
						if (entity is ElectronicComponent)
						{
							var componentState = (ElectronicComponent)entry.CurrentValues.ToObject();
							var databaseValues = entry.GetDatabaseValues();
							var updatedComponent = (ElectronicComponent)databaseValues.Clone().ToObject();
							updatedComponent.FunctionalStatusId = componentState.FunctionalStatusId;
							updatedComponent.IgnoreMutationNumber = componentState.IgnoreMutationNumber;
							updatedComponent.BatteryStatusId = componentState.BatteryStatusId;
							updatedComponent.BatteryStatusDate = componentState.BatteryStatusDate;
							entry.OriginalValues.SetValues(databaseValues);
							entry.CurrentValues.SetValues(updatedComponent);
						}
						else if (entity is StandardUseElectronicMedium)
						{
							var mediumState = (StandardUseElectronicMedium)entry.CurrentValues.ToObject();
							var databaseValues = entry.GetDatabaseValues();
							var updatedMedium = (StandardUseElectronicMedium)databaseValues.Clone().ToObject();
							updatedMedium.CorruptedData = mediumState.CorruptedData;
							updatedMedium.IgnoreMutationNumber = mediumState.IgnoreMutationNumber;
							entry.OriginalValues.SetValues(databaseValues);
							entry.CurrentValues.SetValues(updatedMedium);
						}
						else if (entity is JobTransfer)
						{
							var jobState = (JobTransfer)entry.CurrentValues.ToObject();
							var databaseValues = entry.GetDatabaseValues();
							var updatedJob = (JobTransfer)databaseValues.Clone().ToObject();
							updatedJob.JobTransferStatusId = jobState.JobTransferStatusId;
							updatedJob.FinishedTime = jobState.FinishedTime;
							updatedJob.FailedExecution = jobState.FailedExecution;
							entry.OriginalValues.SetValues(databaseValues);
							entry.CurrentValues.SetValues(updatedJob);
						}
					}
				}
				while (retry);
				// The message goes out only after a successful save, with both lists from
				// ProcessSepJobResult.
				if (importedComponents.Any() || replacedComponents.Any())
				{
					messenger.Send(new ComponentImportMessage(importedComponents, replacedComponents));
				}
			}
		}

		/// <summary>
		/// Only transfers addressed to this device and still in Transferred state are changed;
		/// other devices' transfers are left alone.
		/// </summary>
		private void MarkJobsAsDeleted(IJobManager transactionJobManager, List<JobTransfer> jobs)
		{
			foreach (JobTransfer job in jobs.Where(job => job.DeviceId == seaDevice.Device.Id && job.JobTransferStatusId == JobTransferStatus.Transferred))
			{
				transactionJobManager.UpdateJobTransferStatus(job, JobTransferStatus.WaitForRelease);
			}
		}

		/// <summary>
		/// FindJob returns matches newest first, so firstJobTransfer is the latest transferred job
		/// for this entity and job number.
		/// </summary>
		private void ProcessRemoteJobResult(List<JobTransfer> jobs, JobResult jobResult, IJobManager transactionJobManager)
		{
			List<JobTransfer> allJobTransfers = FindJob(jobs, jobResult);
			if (!allJobTransfers.Any())
			{
				return;
			}
			JobTransfer firstJobTransfer = allJobTransfers.First();
			ElectronicComponent component = firstJobTransfer.ElectronicComponent;
			StandardUseElectronicMedium medium = firstJobTransfer.Medium;
			// If the entity's IgnoreMutationNumber flag is set and none of the matching transfers
			// belongs to this device, the result is dropped unchanged.
			if ((IsMediumJob ? medium.IgnoreMutationNumber : component.IgnoreMutationNumber) && allJobTransfers.All(jd => jd.DeviceId != seaDevice.Device.Id))
			{
				return;
			}
			List<JobTransfer> allJobs;
			if (IsMediumJob)
			{
				// This finishes every job for the entity up to the matched one, whatever its
				// status or job number. For example, with jobs 4, 7 and 9 for one cylinder and 7
				// matched, 4 and 7 finish and 9 stays open.
				allJobs = jobs.Where(j => j.Id <= firstJobTransfer.Id).Where(j => j.Medium.MediumCode == jobResult.EntityCode).ToList();
				medium.IgnoreMutationNumber = false;
				medium.CorruptedData = false;
			}
			else
			{
				allJobs = jobs.Where(j => j.Id <= firstJobTransfer.Id).Where(j => j.ElectronicComponent.CylinderCode == jobResult.EntityCode).ToList();
				component.IgnoreMutationNumber = false;
				// The battery status is overwritten only when the device reports a warning and
				// either no status date is stored or the stored date is older than the result's
				// timestamp.
				if (jobResult.BatteryWarning.HasValue && (!component.BatteryStatusDate.HasValue || component.BatteryStatusDate.Value < jobResult.TimeStamp))
				{
					component.BatteryStatusId = ((BatteryWarning)jobResult.BatteryWarning.Value).ToBatteryStatus();
					component.BatteryStatusDate = jobResult.TimeStamp;
				}
			}
			foreach (JobTransfer job in allJobs)
			{
				transactionJobManager.UpdateJobTransferStatus(job, JobTransferStatus.Finished);
				job.FinishedTime = jobResult.TimeStamp;
				string logMessage = string.Format(IsMediumJob ? SystemLogMessage.SepSynchronizationResultMC : SystemLogMessage.SepSynchronizationResultSC, jobResult.EntityCode, SystemLogMessage.SepSynchronizationSuccessResult);
				loggingManager.CreateNewSystemLog(9, logMessage);
			}
			// FunctionalStatusId 3 is changed to 2 only when the first job's type is not 1.
			if (firstJobTransfer.JobTypeId != 1 && component != null && component.FunctionalStatusId == 3)
			{
				component.FunctionalStatusId = 2;
			}
			// The firmware version reported by a ReadIdentification command, if there is one,
			// replaces the stored SwVersion.
			ReadIdentificationResponse readIdronicCmdResponse = jobResult.CommandResults?.OfType<ReadIdentificationResponse>().FirstOrDefault();
			if (component != null && readIdronicCmdResponse?.Firmware != null)
			{
				component.SwVersion = readIdronicCmdResponse.Firmware;
			}
		}

		/// <summary>
		/// Results without an InitCmdResponse are ignored. Otherwise the cylinder code decides
		/// between creating a new component (imported) and overwriting the existing one (replaced).
		/// </summary>
		private void ProcessSepJobResult(JobResult jobResult, IComponentsManager transactionComponentsManager, IMediaManager transactionMediaManager, IComponentsFirmware componentsFirmware, ICollection<ElectronicComponent> importedComponents, ICollection<ElectronicComponent> replacedComponents)
		{
			InitCmdResponse componentInfo = jobResult.CommandResults.OfType<InitCmdResponse>().FirstOrDefault();
			if (componentInfo == null)
			{
				return;
			}
			ReadSerialNumberResponse serialNumberCmdResponse = jobResult.CommandResults.OfType<ReadSerialNumberResponse>().FirstOrDefault();
			ElectronicComponent component = transactionComponentsManager.FindElectronicComponentInCurrentLockingPlanByCylinderCode(componentInfo.CylinderCode);
			if (component == null)
			{
				var electronicComponent = CreateNewComponent(componentInfo, serialNumberCmdResponse?.SerialNumber, componentsFirmware);
				transactionComponentsManager.InsertOrUpdate(electronicComponent);
				importedComponents.Add(electronicComponent);
			}
			else
			{
				UpdateComponent(component, componentInfo, serialNumberCmdResponse?.SerialNumber, componentsFirmware);
				transactionComponentsManager.InsertOrUpdate(component);
				replacedComponents.Add(component);
			}
			// A medium covers the codes from FirstSc up to FirstSc + NumberSc − 1. For example,
			// FirstSc 100 and NumberSc 20 cover 100 through 119. Only the first medium whose range
			// contains the cylinder code gets a result row.
			var initializationMedium = transactionMediaManager.GetAllInitializationMediaFullDetailsForCurrentLockingPlan().FirstOrDefault(im => im.FirstSc <= componentInfo.CylinderCode && im.FirstSc + im.NumberSc > componentInfo.CylinderCode);
			if (initializationMedium == null)
			{
				return;
			}
			var electronicMediumResult = new InitializationMediumResult
			{
				MediumId = initializationMedium.Id,
				ArticleNumber = "n/a",
				CylinderCode = componentInfo.CylinderCode,
				DateTime = jobResult.TimeStamp
			};
			transactionMediaManager.InsertInitializationMediumResult(electronicMediumResult);
		}

		/// <summary>
		/// The failure is written to the system log even when no transferred job matches; report
		/// entries and the failed flag need a match.
		/// </summary>
		private void ProcessJobFailure(int? mutationMediumId, IEnumerable<JobTransfer> jobs, JobResult jobResult)
		{
			List<JobTransfer> allJobTransfers = FindJob(jobs, jobResult);
			if (allJobTransfers.Any())
			{
				JobTransfer firstJobTransfer = allJobTransfers.First();
				// Uses the same skip rule as the success path: an ignored mutation number with no
				// transfer on this device ends processing before any flag or report entry, though
				// the log line below is still written.
				if ((IsMediumJob ? firstJobTransfer.Medium.IgnoreMutationNumber : firstJobTransfer.ElectronicComponent.IgnoreMutationNumber) && allJobTransfers.All(jd => jd.DeviceId != seaDevice.Device.Id))
				{
					return;
				}
				// Only one transfer is flagged as failed: the newest one carrying the given
				// mutation medium, or else the newest one on this device. If neither exists, none
				// is flagged, but the report entry is still added.
				JobTransfer jobTransfer = (mutationMediumId.HasValue ? allJobTransfers.FirstOrDefault(jd => jd.MutationMediumId == mutationMediumId) : allJobTransfers.FirstOrDefault(jd => jd.DeviceId == seaDevice.Device.Id));
				if (jobTransfer != null)
				{
					jobTransfer.FailedExecution = true;
				}
				if (IsMediumJob)
				{
					jobErrorReport.StartJobReport(firstJobTransfer.JobNumber, firstJobTransfer.Medium);
				}
				else
				{
					jobErrorReport.StartJobReport(firstJobTransfer.JobNumber, firstJobTransfer.ElectronicComponent);
				}
				if (mutationMediumId.HasValue)
				{
					jobErrorReport.AddErrorString(JobsStrings.JobResultNoDetails);
				}
				else
				{
					jobErrorReport.AddJobResult(jobResult);
				}
			}
			string message = string.Format(IsMediumJob ? SystemLogMessage.SepSynchronizationResultMC : SystemLogMessage.SepSynchronizationResultSC, jobResult.EntityCode, SystemLogMessage.SepSynchronizationFailedResult);
			loggingManager.CreateNewSystemLog(9, message);
		}

		/// <summary>
		/// Only Transferred jobs are considered, sorted by descending Id. Medium jobs match on job
		/// number and medium code. Component jobs match on job number and cylinder code under the
		/// Standard philosophy, and on cylinder code alone otherwise.
		/// </summary>
		private List<JobTransfer> FindJob(IEnumerable<JobTransfer> jobTransfers, JobResult jobResult)
		{
			IEnumerable<JobTransfer> enumerable = jobTransfers.Where(j => j.JobTransferStatusId == JobTransferStatus.Transferred);
			if (IsMediumJob)
			{
				return (from j in enumerable
					where j.JobNumber == jobResult.JobNumber && j.Medium.MediumCode == jobResult.EntityCode
					orderby j.Id descending
					select j).ToList();
			}
			if (userManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Standard)
			{
				return (from j in enumerable
					where j.JobNumber == jobResult.JobNumber && j.ElectronicComponent.CylinderCode == jobResult.EntityCode
					orderby j.Id descending
					select j).ToList();
			}
			return (from j in enumerable
				where j.ElectronicComponent.CylinderCode == jobResult.EntityCode
				orderby j.Id descending
				select j).ToList();
		}

		/// <summary>
		/// Builds the shared base fields and then sets the cylinder code. Firmware defaults are
		/// applied before SetNewComponentValues, so the explicit values set there win over any
		/// overlapping defaults.
		/// </summary>
		private ElectronicComponent CreateNewComponent(InitCmdResponse response, string serialNumber, IComponentsFirmware componentsFirmware)
		{
			ElectronicComponent electronicComponent = CreateComponent(response, serialNumber, componentsFirmware);
			electronicComponent.CylinderCode = response.CylinderCode;
			componentsFirmware.SetElectronicComponentDefaults(electronicComponent, 6);
			SetNewComponentValues(electronicComponent);
			return electronicComponent;
		}

		private void SetNewComponentValues(ElectronicComponent electronicComponent)
		{
			// TransactionLimit is copied from MaxTransactionLimit, so it depends on the defaults
			// call made just before.
			electronicComponent.TransactionLimit = electronicComponent.MaxTransactionLimit;
			electronicComponent.SummerTime = true;
			electronicComponent.ModelId = 7;
			electronicComponent.LogBatteryStatusCount = 5;
			electronicComponent.LogTransactionsCount = 5;
			electronicComponent.HasRealTimeClock = true;
		}

		/// <summary>
		/// A serial number that differs from the stored batch number pushes the old batch number
		/// into OldBatchNumbers first. For example, batch A read back as serial B adds A unless it
		/// is already listed. The firmware service then merges a freshly built component into the
		/// existing one.
		/// </summary>
		private void UpdateComponent(ElectronicComponent component, InitCmdResponse response, string serialNumber, IComponentsFirmware componentsFirmware)
		{
			if (!string.IsNullOrEmpty(serialNumber) && !string.IsNullOrEmpty(component.BatchNumber) && serialNumber != component.BatchNumber && !component.OldBatchNumbers.Contains(component.BatchNumber))
			{
				component.OldBatchNumbers = component.OldBatchNumbers.Concat(new string[1] { component.BatchNumber }).ToList();
			}
			ElectronicComponent newComponent = CreateComponent(response, serialNumber, componentsFirmware);
			componentsFirmware.ReplaceFocusProComponent(component, newComponent);
		}

		/// <summary>
		/// Reads the current locking plan through userManager, so it needs ProcessJobResults to
		/// have resolved it first.
		/// </summary>
		private ElectronicComponent CreateComponent(InitCmdResponse response, string serialNumber, IComponentsFirmware componentsFirmware)
		{
			ElectronicComponent electronicComponent = new ElectronicComponent();
			electronicComponent.SwVersion = response.Firmware.Trim();
			electronicComponent.FunctionalStatusId = 3;
			electronicComponent.LockingplanId = userManager.GetCurrentLockingplanId();
			electronicComponent.SwConfigId = 1;
			// SwVersion is set earlier because both the mounting type and the model are looked up
			// from the trimmed firmware string.
			electronicComponent.MountingTypeId = componentsFirmware.GetComponentCylinderMountingType(electronicComponent.SwVersion);
			electronicComponent.ArticleNumber = "n/a";
			electronicComponent.Description1 = string.Empty;
			electronicComponent.Description2 = string.Empty;
			electronicComponent.BatchNumber = serialNumber;
			electronicComponent.KeyCodeMax = 101001;
			electronicComponent.ModelId = componentsFirmware.GetComponentCylinderModel(electronicComponent.SwVersion);
			electronicComponent.TypeId = 7;
			electronicComponent.Count = 1;
			electronicComponent.Status = null;
			return electronicComponent;
		}
	}
}
