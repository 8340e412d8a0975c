/*
 * Imports a locking plan from an XML element by running a caller-supplied list of operation
 * definitions in order. Each definition becomes an import operation chosen by its type and by the
 * plan's philosophy. RunImport, RunNachImport and RunUpgrade check their arguments and then share
 * DoImport. They differ in which step of each operation runs (Execute, ExecuteNachImport or
 * ExecuteUpgrade). RunNachImport and RunUpgrade hold a LockingPlanLocker around the run, while
 * RunImport afterwards sets the plan state to ConfigImportRequired unless told not to. Each
 * operation gets its register from the injected dictionary and a new service provider over the
 * same dependencies and plan info. Exceptions thrown by a running operation are reported to its
 * register and folded into the returned ImportStatus.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.EtlProcess
{
    using ObroRio.EasyAccess.Common.Core.Firmware;
    using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
    using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
    using ObroRio.EasyAccess.Data.Model.LockingPlans;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.ImportExport.Common.Operations;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.AllPhilosophies;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
    using ObroRio.EasyAccess.ImportExport.Common.Registers;
    using ObroRio.EasyAccess.ImportExport.Common.Serializers;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ObroRio.EasyAccess.Data.DataLayer.ModelExtensions;
    using ObroRio.EasyAccess.ImportExport.Common.Helpers;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Focus;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.FocusPro;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Foreign;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.StandardAndFocus;

    public class ImportProcess
    {
        /// <summary>
        /// One register per operation type. CreateRegister returns this same instance every time,
        /// so every run and the LockingPlanLocker report into one shared register for a type.
        /// </summary>
        private readonly IDictionary<OperationType, IOperationRegister> registers;

        private readonly IUnitOfWorkFactory unitOfWorkFactory;

        private readonly IXmlSerializerFactory serializerFactory;

        private readonly IChangeTracker changeTracker;

        private readonly IComponentsFirmware componentsFirmware;

        /// <summary>
        /// Passed unchanged into every service provider this instance builds, so whatever it holds
        /// is shared by all operations across all runs.
        /// </summary>
        private readonly ISharedContext sharedData;

        /// <summary>
        /// Every dependency is required: a null one throws ArgumentNullException at construction
        /// rather than failing partway through an import.
        /// </summary>
        public ImportProcess(
            IDictionary<OperationType, IOperationRegister> registers,
            IChangeTracker changeTracker,
            IUnitOfWorkFactory unitOfWorkFactory, 
            IXmlSerializerFactory serializerFactory,
            IComponentsFirmware componentsFirmware,
            ISharedContext sharedData)
        {
            if (registers == null)
            {
                throw new ArgumentNullException(nameof(registers));
            }

            if (changeTracker == null)
            {
                throw new ArgumentNullException(nameof(changeTracker));
            }

            if (unitOfWorkFactory == null)
            {
                throw new ArgumentNullException(nameof(unitOfWorkFactory));
            }

            if (serializerFactory == null)
            {
                throw new ArgumentNullException(nameof(serializerFactory));
            }

            if (componentsFirmware == null)
            {
                throw new ArgumentNullException(nameof(componentsFirmware));
            }

            if (sharedData == null)
            {
                throw new ArgumentNullException(nameof(sharedData));
            }

            this.registers = registers;
            this.changeTracker = changeTracker;
            this.unitOfWorkFactory = unitOfWorkFactory;
            this.serializerFactory = serializerFactory;
            this.componentsFirmware = componentsFirmware;
            this.sharedData = sharedData;
        }

        /// <summary>
        /// isDemoPlan goes only into the plan info, and unlike the other entry points no
        /// LockingPlanLocker is held here. The plan status is written after the import whatever its
        /// result, including ImportFailed, unless setPlanStatus is false.
        /// </summary>
        public ImportStatus RunImport(Lockingplan lockingplan, XElement element, Action<int, int> progressAction,
            OperationDefinition[] operationFlowDefinitions, bool isDemoPlan, bool setPlanStatus = true)
        {
            if (lockingplan == null)
            {
                throw new ArgumentNullException(nameof(lockingplan));
            }

            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            // A null callback becomes a no-op so DoImport can report progress without null checks.
            if (progressAction == null)
            {
                progressAction = (x, y) => { };
            }

            if (operationFlowDefinitions == null)
            {
                throw new ArgumentNullException(nameof(operationFlowDefinitions));
            }

            // The lambda picks Execute as the per-operation step; DoImport calls it with the
            // element.
            var importStatus = DoImport(lockingplan, element, progressAction, 
                operationFlowDefinitions, (IImportOperation op) => op.Execute, isDemoPlan);

            if (!setPlanStatus)
            {
                return importStatus;
            }

            // Fetched before the try so a failed status update can still be reported. A missing
            // LockingPlan register throws InvalidOperationException here, after the import has
            // already run.
            var register = this.CreateRegister(OperationType.LockingPlan);
            try
            {
                using (IImportUnitOfWork import = unitOfWorkFactory.CreateImportUnitOfWork())
                {
                    // DoImport has already copied planInfo.Id into lockingplan.Id, so this looks
                    // up the id the operations ended with. Single throws if no state or more than
                    // one matches, and that exception is caught below.
                    var planState = import.Context.LockingPlanStates.Single(s => s.Id == lockingplan.Id);
                    planState.Status = LockingPlanStatus.ConfigImportRequired;
                    import.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // The failure is only reported; the method still returns the import's own status.
                register.OnFailure(new LockingPlanStatusException(ex, lockingplan.Id, LockingPlanStatus.ConfigImportRequired));
            }

            return importStatus;
        }

        public ImportStatus RunNachImport(Lockingplan lockingplan, XElement element, Action<int, int> progressAction,
            OperationDefinition[] operationFlowDefinitions)
        {
            if (lockingplan == null)
            {
                throw new ArgumentNullException(nameof(lockingplan));
            }

            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (progressAction == null)
            {
                progressAction = (x, y) => { };
            }

            if (operationFlowDefinitions == null)
            {
                throw new ArgumentNullException(nameof(operationFlowDefinitions));
            }

            try
            {
                // The locker gets the LockingPlan register, this plan id and SuspendedForImport,
                // and it is disposed when DoImport returns or throws.
                using (new LockingPlanLocker(CreateRegister(OperationType.LockingPlan), unitOfWorkFactory, lockingplan.Id, LockingPlanStatus.SuspendedForImport))
                {
                    return DoImport(
                        lockingplan, 
                        element, 
                        progressAction, 
                        operationFlowDefinitions, 
                        (IImportOperation op) => op.ExecuteNachImport, 
                        false);
                }
            }
            catch (LockingPlanDisabledException)
            {
                // Only this exception type is turned into a status; any other exception from the
                // locker reaches the caller.
                return ImportStatus.LockingPlanDisabled;
            }
        }

        /// <summary>
        /// Same flow as RunNachImport, but each operation runs its ExecuteUpgrade step and
        /// isDemoPlan is always false.
        /// </summary>
        public ImportStatus RunUpgrade(Lockingplan lockingplan, XElement element, Action<int, int> progressAction,
            OperationDefinition[] operationFlowDefinitions)
        {
            if (lockingplan == null)
            {
                throw new ArgumentNullException(nameof(lockingplan));
            }

            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (progressAction == null)
            {
                progressAction = (x, y) => { };
            }

            if (operationFlowDefinitions == null)
            {
                throw new ArgumentNullException(nameof(operationFlowDefinitions));
            }

            try
            {
                using (new LockingPlanLocker(CreateRegister(OperationType.LockingPlan), unitOfWorkFactory, lockingplan.Id, LockingPlanStatus.SuspendedForImport))
                {
                    return DoImport(
                        lockingplan, 
                        element, 
                        progressAction, 
                        operationFlowDefinitions, 
                        (IImportOperation op) => op.ExecuteUpgrade,
                        false);
                }
            }
            catch (LockingPlanDisabledException)
            {
                return ImportStatus.LockingPlanDisabled;
            }
        }

        private ImportStatus DoImport(Lockingplan lockingplan, XElement element, Action<int, int> progressAction,
            IEnumerable<OperationDefinition> operationFlowDefinitions, Func<IImportOperation, Action<XElement>> operationExecution, bool isDemoPlan = false)
        {
            // ImportRunining means no operation has failed yet. Every caught exception overwrites
            // it, so the final value comes from the last failing operation. Example: a
            // LockingPlanExistsException in the first operation and a plain exception in the third
            // give ImportFailed.
            var result = ImportStatus.ImportRunining;
            // Set when any operation reports failed items or failed deletes; it can only downgrade
            // a successful result.
            var withDataErrors = false;
            // One plan info serves the whole run and is handed to every operation's service
            // provider. Its Id is copied back to the lockingplan after the loop, so an Id set
            // during the import reaches the caller.
            var planInfo = new LockingPlanInfo(
                lockingplan.Id,
                lockingplan.GetPhilosophy(),
                lockingplan.Vinet,
                isDemoPlan,
                lockingplan.Name,
                lockingplan.LockingplanNumber,
                lockingplan.PhilosophyId,
                lockingplan.SourceType,
                lockingplan.EventsConservationTime,
                lockingplan.EventsConservationTimeEnabled,
                lockingplan.JobsConservationTime,
                lockingplan.JobsConservationTimeEnabled,
                element);

            foreach (var definition in operationFlowDefinitions)
            {
                // A new operation and service provider are built per definition. An unknown type
                // or missing register throws here, outside the try, so the whole run ends with
                // that exception.
                var importOperation = this.CreateImportOperation(definition.Type, planInfo);

                // Only selects the step to run; nothing executes until operation(element) below.
                var operation = operationExecution(importOperation);

                try
                {
                    // Only operations with a report get their counters reset and OnBegin/OnEnd
                    // reported; others just run.
                    var opWithReport = importOperation as IOperationWithReport;
                    if (opWithReport != null)
                    {
                        opWithReport.ResetCounters();
                        opWithReport.Register.OnBegin();
                    }

                    operation(element);

                    if (opWithReport != null)
                    {
                        var opWithDeleteReport = opWithReport as IOperationWithDeleteReport;
                        if (opWithDeleteReport != null)
                        {
                            // Delete totals are reported before OnEnd, and failed deletes alone
                            // are enough to mark data errors.
                            opWithDeleteReport.Register.OnDeleteComplete(opWithDeleteReport.DeleteCounter, opWithDeleteReport.FailedDeleteCounter);
                            withDataErrors |= opWithDeleteReport.FailedDeleteCounter > 0;
                        }

                        opWithReport.Register.OnEnd(opWithReport.Counter, opWithReport.FailedCounter);
                        // Example: Counter 40 and FailedCounter 2 give OnEnd(40, 2). With no
                        // exception anywhere in the run, the result becomes
                        // ImportSuccessfulWithDataErrors.
                        withDataErrors |= (opWithReport.FailedCounter > 0);
                    }
                }
                catch (LockingPlanExistsException lockingPlanExistsException)
                {
                    importOperation.Register.OnFailure(lockingPlanExistsException);
                    result = ImportStatus.LockingPlanExist;
                }
                catch (AggregateException aggregatedException)
                {
                    // Each inner exception is reported on its own between two warning markers, so
                    // the log shows which failures belong to one aggregate.
                    importOperation.Register.Warn("AggregateException detail start.");

                    foreach (var exception in aggregatedException.InnerExceptions)
                    {
                        importOperation.Register.OnFailure(exception);
                    }

                    importOperation.Register.Warn("AggregateException detail end.");

                    result = ImportStatus.ImportFailed;
                }
                catch (Exception ex)
                {
                    importOperation.Register.OnFailure(ex);
                    result = ImportStatus.ImportFailed;
                }

                // Checked after success and failure alike. Without a stop, the loop moves on to
                // the next definition even after an exception.
                if (importOperation.StopWholeProcessing)
                {
                    break;
                }

                // Progress is the definition's own ProgressDone out of 100, not a computed
                // fraction. The operation that stopped processing reports none.
                progressAction(definition.ProgressDone, 100);
            }

            if (result == ImportStatus.ImportRunining)
            {
                // Data errors never override a failure status set in the loop.
                result = withDataErrors ? ImportStatus.ImportSuccessfulWithDataErrors : ImportStatus.ImportSuccessful;
            }

            lockingplan.Id = planInfo.Id;

            return result;
        }

        /// <summary>
        /// Builds a fresh service provider per call, so operations share only what the provider is
        /// given, including planInfo and sharedData.
        /// </summary>
        private IImportOperation CreateImportOperation(OperationType operationType, LockingPlanInfo planInfo)
        {
            var serviceProvider = CreateServiceProvider(planInfo);

            switch (operationType)
            {
                case OperationType.LockingPlan:
                    return new LockingPlanOperation(CreateRegister(operationType), serviceProvider);
                case OperationType.ConceptPosition:
                    return new ConceptPositionOperation(CreateRegister(operationType), serviceProvider);
                case OperationType.Matrix:
                    return new MatrixOperation(CreateRegister(operationType), serviceProvider);
                case OperationType.Designation:
                    return new DesignationOperation(CreateRegister(operationType), serviceProvider);
                case OperationType.MediumTimeProfile:
                    return new MediumTimeProfileOperation(CreateRegister(operationType), serviceProvider);
                case OperationType.Medium:
                    // FocusPro and Foreign each have their own medium import; every other
                    // philosophy uses the StandardAndFocus version.
                    switch (planInfo.Philosophy)
                    {
                        case EasyAccess.Common.Core.Philosophy.Philosophy.FocusPro:
                            return new Operations.Import.FocusPro.MediumOperation(CreateRegister(operationType), serviceProvider);
                        case EasyAccess.Common.Core.Philosophy.Philosophy.Foreign:
                            return new Operations.Import.Foreign.MediumOperation(CreateRegister(operationType), serviceProvider);
                        default:
                            return new Operations.Import.StandardAndFocus.MediumOperation(CreateRegister(operationType), serviceProvider);
                    }
                case OperationType.InitializationMedium:
                    return new InitializationMediumOperation(this.CreateRegister(operationType), serviceProvider);
                case OperationType.MechanicalComponent:
                    return new MechanicalComponentOperation(this.CreateRegister(operationType), serviceProvider);
                case OperationType.Calendar:
                    return new CalendarOperation(CreateRegister(operationType), serviceProvider);
                case OperationType.ComponentTimeProfile:
                    return new ComponentTimeProfileOperation(CreateRegister(operationType), serviceProvider);
                case OperationType.ElectronicComponent:
                    // FocusPro uses ElectronicComponentOperation and all other philosophies use
                    // ElecComponentOperation; both receive componentsFirmware.
                    return planInfo.Philosophy == EasyAccess.Common.Core.Philosophy.Philosophy.FocusPro
                               ? (IImportOperation)new ElectronicComponentOperation(CreateRegister(operationType), serviceProvider, componentsFirmware)
                               : new ElecComponentOperation(CreateRegister(operationType), serviceProvider, componentsFirmware);
                case OperationType.EntryPoint:
                    return new Operations.Import.AllPhilosophies.EntryPointOperation(CreateRegister(operationType), serviceProvider);
                case OperationType.Person:
                    return new Operations.Import.AllPhilosophies.PersonOperation(CreateRegister(operationType), serviceProvider);
                case OperationType.RightsList:
                    return planInfo.Philosophy == EasyAccess.Common.Core.Philosophy.Philosophy.FocusPro
                               ? (IImportOperation)new Operations.Import.FocusPro.AccessProfileOperation(CreateRegister(operationType), serviceProvider)
                               : new RightListOperation(CreateRegister(operationType), serviceProvider);
                case OperationType.ScList:
                    // Only Focus plans import ScList. Other philosophies get an
                    // EmptyImportOperation, which is built without a register.
                    return planInfo.Philosophy == EasyAccess.Common.Core.Philosophy.Philosophy.Focus
                        ? (IImportOperation)new ScListOperation(CreateRegister(operationType), serviceProvider)
                        : new Operations.Import.Common.EmptyImportOperation(serviceProvider);
                case OperationType.UiuDevice:
                    // UIU and VNT devices are imported only for plans with IsSeaNet set that are
                    // not FocusPro.
                    return planInfo.Philosophy != EasyAccess.Common.Core.Philosophy.Philosophy.FocusPro && planInfo.IsSeaNet
                        ? (IImportOperation)new UiuDeviceOperation(CreateRegister(operationType), serviceProvider)
                        : new Operations.Import.Common.EmptyImportOperation(serviceProvider);
                case OperationType.VntDevice:
                    return planInfo.Philosophy != EasyAccess.Common.Core.Philosophy.Philosophy.FocusPro && planInfo.IsSeaNet
                        ? (IImportOperation)new VntDeviceOperation(CreateRegister(operationType), serviceProvider)
                        : new Operations.Import.Common.EmptyImportOperation(serviceProvider);
                case OperationType.Job:
                    return new JobOperation(CreateRegister(operationType), serviceProvider);
            }

            // Reached for any OperationType that has no case above.
            throw new InvalidOperationException(string.Format("Undefined operation for type: {0}", operationType));
        }

        /// <summary>
        /// Builds nothing: it returns the dictionary's stored instance, and throws
        /// InvalidOperationException when the type has no entry.
        /// </summary>
        private IOperationRegister CreateRegister(OperationType operationType)
        {
            if (!registers.ContainsKey(operationType))
            {
                throw new InvalidOperationException(string.Format("Undefined operation register for type:{0}", operationType));
            }

            return this.registers[operationType];
        }

        private IImportOperationServiceProvider CreateServiceProvider(LockingPlanInfo planInfo)
        {
            return new ImportOperationServiceProvider(this.unitOfWorkFactory, this.changeTracker, this.serializerFactory, planInfo, sharedData);
        }
    }
}
