/*
 * Imports one locking plan from an XML element by running a fixed chain of per-entity import
 * operations, each paired with its own register. ImportLockingPlan first resets the per-run state:
 * logger, progress, report, statistics, a new entity cache wrapped in a shared context, and a new
 * change tracker. It then builds one ImportOperationServiceProvider around a LockingPlanInfo
 * snapshot of the given plan and hands that same provider to every operation. The locking plan
 * step runs first and stops the whole import if it does not succeed. The later steps report fixed
 * progress percentages, and at the end a status of 0 is written to the plan's state row.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.ModelExtensions;
using ObroRio.EasyAccess.ImportExport.Common.Registers.StandardAndFocus;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex
{
    /// <summary>
    /// The fields from importOperationServiceProvider down to changeTracker are reassigned on every
    /// ImportLockingPlan call, so the instance only ever holds the state of the most recent run,
    /// and two runs on the same instance at once would overwrite each other's fields.
    /// </summary>
    public class GarveDexLockingPlanImporter : IGarveDexLockingPlanImporter
    {
        /// <summary>
        /// These three constructor dependencies are the only fields kept across runs; each new
        /// run's provider is built from unitOfWorkFactory and serializerFactory.
        /// </summary>
        private readonly IUnitOfWorkFactory unitOfWorkFactory;
        private readonly IXmlSerializerFactory serializerFactory;
        private readonly IComponentsFirmware componentsFirmware;
        /// <summary>
        /// Rebuilt per run from the injected factories, the change tracker, the plan snapshot and
        /// the shared context, then passed to every operation so all steps see the same plan info
        /// and context.
        /// </summary>
        private IImportOperationServiceProvider importOperationServiceProvider;
        /// <summary>
        /// A fresh cache per run, reachable by operations only through the SharedContext built
        /// around it, so entities cached by an earlier run are not carried into a new one.
        /// </summary>
        private ImportEntityCache importCache;
        private ISharedContext sharedContext;
        private ILockingPlanImportStatistic statistics;
        private IImportLogger importLoggerService;
        private IProgressIndicator progress;
        private IMessageBuilder report;
        /// <summary>
        /// Created per run and given to the service provider; this class never reads it itself.
        /// </summary>
        private ChangeTracker changeTracker;

        public GarveDexLockingPlanImporter(
            IUnitOfWorkFactory unitOfWorkFactory,
            IXmlSerializerFactory serializerFactory,
            IComponentsFirmware componentsFirmware)
        {
            this.unitOfWorkFactory = unitOfWorkFactory;
            this.serializerFactory = serializerFactory;
            this.componentsFirmware = componentsFirmware;
        }

        /// <summary>
        /// Returns the plan step's status unchanged if it is not ImportSuccessful. Otherwise it
        /// returns ImportSuccessfulWithDataErrors when the statistics report not-imported records,
        /// else ImportSuccessful. As a side effect it writes the imported plan's Id back into the
        /// lockingPlan argument.
        /// </summary>
        public ImportStatus ImportLockingPlan(
            XElement element,
            Dictionary<string, MemoryStream> attachments,
            IMessageBuilder reportMessage,
            IProgressIndicator progressIndicator,
            ILockingPlanImportStatistic importStatistic,
            IImportLogger importLogger,
            Lockingplan lockingPlan)
        {
            // These assignments must happen before any Process method runs, because each one
            // builds its register from importLoggerService, report and statistics.
            importLoggerService = importLogger;
            progress = progressIndicator;
            report = reportMessage;
            statistics = importStatistic;
            importCache = new ImportEntityCache();
            sharedContext = new SharedContext(importCache);

            // The snapshot copies the plan's values at this moment together with the XML element;
            // later steps read plan data through the provider's LockingPlanInfo rather than
            // through the lockingPlan entity.
            var lockingPlanInfo = new LockingPlanInfo(
                lockingPlan.Id,
                lockingPlan.GetPhilosophy(),
                lockingPlan.Vinet,
                lockingPlan.IsDemoPlan,
                lockingPlan.Name,
                lockingPlan.LockingplanNumber,
                lockingPlan.PhilosophyId,
                lockingPlan.SourceType,
                lockingPlan.EventsConservationTime,
                lockingPlan.EventsConservationTimeEnabled,
                lockingPlan.JobsConservationTime,
                lockingPlan.JobsConservationTimeEnabled,
                element);

            changeTracker = new ChangeTracker();
            // The provider is created only after changeTracker and sharedContext are in place,
            // since it takes both as constructor arguments.
            importOperationServiceProvider = new ImportOperationServiceProvider(
                unitOfWorkFactory,
                changeTracker,
                serializerFactory,
                lockingPlanInfo,
                sharedContext);

            // Runs before every other step. If its status is anything but ImportSuccessful, the
            // method returns at once: no further entities are imported, no progress is reported,
            // and the plan status is not written.
            ProcessLockingPlan(element, out var lockingPlanImportStatus);
            if (lockingPlanImportStatus != ImportStatus.ImportSuccessful)
            {
                return lockingPlanImportStatus;
            }

            // Takes whatever Id the plan step left in the provider's LockingPlanInfo, so the
            // caller's entity refers to the same plan that the later steps import into.
            lockingPlan.Id = importOperationServiceProvider.LockingPlanInfo.Id;

            // Progress is a fixed percentage reported just before each step, not a measure of the
            // work done. For example, 70 is reported before people are imported and 75 before
            // access profiles, however many records each step handles.
            ReportProgress(5, 100);
            // The steps run strictly in the order written; moving one changes which entities are
            // already imported through the shared provider when the next step runs.
            ProcessDesignations(element);

            ReportProgress(10, 100);
            ProcessMediaDepots(element);

            ReportProgress(15, 100);
            ProcessComponentStatuses(element);

            ReportProgress(20, 100);
            ProcessFocusProCalendar(element);

            ReportProgress(23, 100);
            ProcessConceptPositions(element);

            ReportProgress(25, 100);
            ProcessMechanicalComponents(element);

            ReportProgress(27, 100);
            ProcessFocusProComponentTimeProfiles(element);

            ReportProgress(30, 100);
            ProcessMedia(element);

            ReportProgress(35, 100);
            ProcessElectronicComponents(element);

            ReportProgress(40, 100);
            ProcessBlackList(element);

            ReportProgress(43, 100);
            ProcessDoorGroups(element);

            ReportProgress(45, 100);
            ProcessHierarchyTree(element);

            ReportProgress(47, 100);
            // Only the entry point, floor plan and people steps receive the attachment streams,
            // keyed by string name.
            ProcessEntryPoints(element, attachments);

            ReportProgress(52, 100);
            ProcessFloorPlan(element, attachments);

            ReportProgress(54, 100);
            ProcessEntryPointPositions(element);

            ReportProgress(56, 100);
            ProcessFocusProMediumTimeProfiles(element);

            ReportProgress(60, 100);
            ProcessPersonGroups(element);

            ReportProgress(65, 100);
            ProcessPersonStatus(element);

            ReportProgress(70, 100);
            ProcessPeople(element, attachments);

            ReportProgress(75, 100);
            ProcessAccessProfiles(element);

            ReportProgress(77, 100);
            ProcessDevices(element);

            ReportProgress(80, 100);
            ProcessElmDevices(element);

            ReportProgress(82, 100);
            ProcessMatrices(element);

            ReportProgress(85, 100);
            ProcessUiuDevices(element);

            ReportProgress(88, 100);
            ProcessVntDevices(element);

            ReportProgress(90, 100);
            ProcessTransactions(element);

            ReportProgress(92, 100);
            ProcessJobs(element);

            ReportProgress(95, 100);
            // The status update gets its own import unit of work, disposed by the using block once
            // the status is saved or the failure is logged.
            using (var unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
            {
                // Any failure inside SetLockingPlanStatus is caught and reported, so the method
                // still goes on to report 100 and return a success status.
                SetLockingPlanStatus(unitOfWork, importOperationServiceProvider.LockingPlanInfo.Id, 0);
            }

            ReportProgress(100, 100);
            // importStatistic is the same object stored in statistics and filled by every register
            // during the run, so this flag reflects all steps.
            return importStatistic.ContainsNotImportedRecords
                ? ImportStatus.ImportSuccessfulWithDataErrors
                : ImportStatus.ImportSuccessful;
        }

        private void ProcessLockingPlan(XElement element, out ImportStatus lockingPlanImportStatus)
        {
            // The plan step's register shares the run's logger, report and statistics like every
            // later step.
            var lockingPlanOperation = new LockingPlanOperation(
                new LockingPlanRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            lockingPlanOperation.Execute(element);
            // The status is read from the operation after Execute returns and handed back through
            // the out parameter for the caller's early-return check.
            lockingPlanImportStatus = lockingPlanOperation.ImportStatus;
        }

        private void ProcessDesignations(XElement element)
        {
            var designationOperation = new DesignationOperation(
                new DesignationRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            designationOperation.Execute(element);
        }

        private void ProcessVntDevices(XElement element)
        {
            // VNT devices are imported only for the Standard and Focus philosophies. For any
            // other philosophy this step is skipped silently and adds nothing to the statistics.
            var philosophiesAllowsVntDevices = new List<Philosophy>() { Philosophy.Standard, Philosophy.Focus };
            if (!philosophiesAllowsVntDevices.Contains(importOperationServiceProvider.LockingPlanInfo.Philosophy))
            {
                return;
            }

            var vntDeviceOperation = new VntDeviceOperation(
                new VntDeviceRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            vntDeviceOperation.Execute(element);
        }

        private void ProcessUiuDevices(XElement element)
        {
            // Follows the same philosophy rule as the VNT step: UIU devices are imported only for
            // Standard and Focus, and any other philosophy skips the step without adding
            // statistics.
            var philosophiesAllowsUiu = new List<Philosophy>() { Philosophy.Standard, Philosophy.Focus };
            if (!philosophiesAllowsUiu.Contains(importOperationServiceProvider.LockingPlanInfo.Philosophy))
            {
                return;
            }

            var uiuDeviceOperation = new UiuDeviceOperation(
                new UiuDeviceRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            uiuDeviceOperation.Execute(element);
        }

        private void ProcessConceptPositions(XElement element)
        {
            var concpetPositionOperation = new ConceptPositionOperation(
                new ConceptPositionRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            concpetPositionOperation.Execute(element);
        }

        private void ProcessMatrices(XElement element)
        {
            var matrixOperation = new MatrixOperation(
                new MatrixRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            matrixOperation.Execute(element);
        }

        private void ProcessMedia(XElement element)
        {
            // Media import is two operations in sequence, regular media and then initialization
            // media, each with its own register but with the same provider and element.
            var mediumOperation = new MediumOperation(
                new MediumRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            mediumOperation.Execute(element);

            // Runs after the regular medium operation within this step, so it sees whatever the
            // first operation has already imported.
            var initializationMediumOperation = new InitializationMediumOperation(
                new InitializationMediumRegister(importLoggerService, report, statistics), importOperationServiceProvider);
            initializationMediumOperation.Execute(element);
        }

        private void ProcessBlackList(XElement element)
        {
            var mediumOperation = new BlackListOperation(
                new BlackListRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            mediumOperation.Execute(element);
        }

        private void ProcessElectronicComponents(XElement element)
        {
            // The electronic component step is the only one that also receives the injected
            // componentsFirmware, which is passed ahead of the register.
            var componentRegister = new ElectronicComponentRegister(importLoggerService, report, statistics);

            var componentOperation = new ElectronicComponentOperation(
                componentsFirmware, componentRegister, importOperationServiceProvider);
            componentOperation.Execute(element);
        }

        private void ProcessMechanicalComponents(XElement element)
        {
            var componentOperation = new MechanicalComponentOperation(
                new MechanicalComponentRegister(importLoggerService, report, statistics),
                importOperationServiceProvider);
            componentOperation.Execute(element);
        }

        private void ProcessEntryPoints(XElement element, Dictionary<string, MemoryStream> attachments)
        {
            var entryPointRegister = new EntryPointRegister(importLoggerService, report, statistics);

            // The whole attachments dictionary is handed to the operation, which looks up its own
            // streams.
            var entryPointOperation = new EntryPointOperation(
                attachments, entryPointRegister, importOperationServiceProvider);
            entryPointOperation.Execute(element);
        }

        private void ProcessHierarchyTree(XElement element)
        {
            var operation = new HierarchyOperation(
                new HierarchyRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            operation.Execute(element);
        }

        private void ProcessFloorPlan(XElement element, Dictionary<string, MemoryStream> attachments)
        {
            var floorPlanRegister = new FloorPlanRegister(importLoggerService, report, statistics);

            // Like the entry point and people steps, the floor plan operation takes the
            // attachments as its first argument.
            var floorPlanOperation = new FloorPlanOperation(
                attachments,
                floorPlanRegister,
                importOperationServiceProvider);

            floorPlanOperation.Execute(element);
        }

        private void ProcessEntryPointPositions(XElement element)
        {
            var entryPointPositionOperation = new EntryPointPositionOperation(
                new EntryPointPositionRegister(importLoggerService, report, statistics),
                importOperationServiceProvider);
            entryPointPositionOperation.Execute(element);
        }

        private void ProcessAccessProfiles(XElement element)
        {
            var operation = new AccessProfileOperation(
                new AccessProfileRegister(importLoggerService, report, statistics), importOperationServiceProvider);
            operation.Execute(element);
        }

        private void ProcessMediaDepots(XElement element)
        {
            var operation = new MediumDepotOperation(
                new MediumDepotRegister(importLoggerService, report, statistics), importOperationServiceProvider);
            operation.Execute(element);
        }

        private void ProcessPersonGroups(XElement element)
        {
            var operation = new PersonGroupOperation(
                new PersonGroupRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            operation.Execute(element);
        }

        private void ProcessPersonStatus(XElement element)
        {
            var operation = new PersonStatusOperation(
                new PersonStatusRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            operation.Execute(element);
        }

        private void ProcessPeople(XElement element, Dictionary<string, MemoryStream> attachments)
        {
            var personRegister = new PersonRegister(importLoggerService, report, statistics);
            // People are imported after person groups and person statuses, which run earlier in
            // the fixed sequence.
            var operation = new PersonOperation(attachments, personRegister, importOperationServiceProvider);

            operation.Execute(element);
        }

        private void ProcessFocusProComponentTimeProfiles(XElement element)
        {
            var operation = new ComponentTimeProfileOperation(
                new ComponentTimeProfileRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            operation.Execute(element);
        }

        private void ProcessFocusProMediumTimeProfiles(XElement element)
        {
            var operation = new MediumTimeProfileOperation(
                new MediumTimeProfileRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            operation.Execute(element);
        }

        private void ProcessComponentStatuses(XElement element)
        {
            var operation = new ComponentStatusOperation(
                new ComponentStatusRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            operation.Execute(element);
        }

        private void ProcessDoorGroups(XElement element)
        {
            var operation = new DoorGroupOperation(
                new DoorGroupRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            operation.Execute(element);
        }

        private void ProcessFocusProCalendar(XElement element)
        {
            var operation = new CalendarOperation(
                new CalendarRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            operation.Execute(element);
        }

        private void ProcessTransactions(XElement element)
        {
            var operation = new TransactionOperation(
                new TransactionRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            operation.Execute(element);
        }

        private void ProcessJobs(XElement element)
        {
            var operation = new JobOperation(
                new JobRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            operation.Execute(element);
        }

        private void ProcessDevices(XElement element)
        {
            var operation = new DeviceOperation(
                new DeviceRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            operation.Execute(element);
        }

        private void ProcessElmDevices(XElement element)
        {
            var operation = new ElmDeviceOperation(
                new ElmDeviceRegister(importLoggerService, report, statistics), importOperationServiceProvider);

            operation.Execute(element);
        }

        /// <summary>
        /// Single throws when no state row, or more than one, has this Id; that case and any
        /// SaveChanges failure end in the catch block, which leaves the status unset.
        /// </summary>
        private void SetLockingPlanStatus(IImportUnitOfWork unitOfWork, int lockingPlanId, int status)
        {
            try
            {
                // The row is matched on the plan Id, so plan states share their key with locking
                // plans.
                var lockingPlanState = unitOfWork.Context.LockingPlanStates.Single(s => s.Id == lockingPlanId);
                lockingPlanState.Status = status;

                unitOfWork.SaveChanges();
            }
            catch (Exception ex)
            {
                // The user report gets only the status value; the exception text goes to the
                // import log alone.
                AppendMessage(string.Format(
                    CommonStrings.LockingPlanStatusErrorValueNotSet,
                    status));

                // The error is logged with both the status and the exception, and it is not
                // rethrown.
                importLoggerService.Error(string.Format(CommonStrings.LockingPlanStatusErrorValueNotSetLog, status, ex));
            }
        }

        private void ReportProgress(int done, int total)
        {
            // A null progress indicator is allowed; the call is then skipped, and the import runs
            // the same way without progress output.
            progress?.SetProgress(done, total);
        }

        private void AppendMessage(string message)
        {
            // A null report is allowed here as well; the message is then dropped, though the log
            // entry written next to it still happens.
            report?.AppendLine(message);
        }
    }
}
