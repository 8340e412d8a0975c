/*
 * Imports one locking plan from an XML element: it checks the FileFormatVersion attribute,
 * deserializes the plan, then routes it to a sub-importer. Plans whose source type is
 * GarveDexAccess go straight to a dedicated importer. All other plans are first matched against a
 * stored plan by number and Imported flag, then dispatched by philosophy to the Standard/Focus,
 * Foreign or FocusPro importer. Each sub-importer gets a fresh set of operation registers and the
 * ReportProgress callback, and the registers share the per-call logger, report and statistics held
 * in fields. After a Standard or Focus update, tracked changes to chosen properties become jobs,
 * and the outcome is written to the statistic status and to GarveDexApplication.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Common.Core.Extensions;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.ModelExtensions;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.ImportExport.Common;
using ObroRio.EasyAccess.ImportExport.Common.Facades;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Navision;
using ObroRio.EasyAccess.ImportExport.Common.Operations;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Registers.Focus;
using ObroRio.EasyAccess.ImportExport.Common.Registers.StandardAndFocus;
using ObroRio.EasyAccess.ImportExport.Common.GarveDex;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;
using ObroRio.EasyAccess.Common.Core.Helpers;

namespace ObroRio.EasyAccess.ImportExport.Services.Import
{

    public class LockingPlanImporter : ILockingPlanImporter
    {
        /// <summary>
        /// The philosophy-specific importers are stored as given by the constructor; which one is
        /// used is decided per call from the plan's source type and philosophy.
        /// </summary>
        readonly IStandardFocusLockingPlanImporter _standardFocusLockingPlanImporter;
        readonly IFocusProLockingPlanImporter _focusProLockingPlanImporter;
        readonly IForeingLockingPlanImporter _foreingLockingPlanImporter;
        readonly IGarveDexLockingPlanImporter _garveDexLockingPlanImporter;

        readonly ISerializerToolkit serializerToolkit;
        readonly IUnitOfWorkFactory unitOfWorkFactory;

        /// <summary>
        /// Per-call state: ImportLockingPlanFromXElement overwrites these five fields at its start,
        /// so that ReportProgress, AppendMessage, SetStatisticsForEntity and every register built
        /// by CreateRegisters all use the same logger, report, progress indicator, tracker and
        /// statistics for one import.
        /// </summary>
        IChangeTracker changeTracker;
        IProgressIndicator progress;
        IMessageBuilder report;
        IImportLogger importLoggerService;
        ImportLockingplanStatistic statistics;

        public LockingPlanImporter(
            IUnitOfWorkFactory unitOfWorkFactory,
            ISerializerToolkit serializerToolkit,
            Common.Navision.IStandardFocusLockingPlanImporter standardFocusLockingPlanImporter,
            Common.Navision.IFocusProLockingPlanImporter focusProLockingPlanImporter,
            Common.Navision.IForeingLockingPlanImporter foreignLockingPlanImporterr,
            Common.GarveDex.IGarveDexLockingPlanImporter garveDexLockingPlanImporter)
        {
            if (unitOfWorkFactory == null)
            {
                throw new System.ArgumentNullException(nameof(unitOfWorkFactory));
            }

            if (serializerToolkit == null)
            {
                throw new System.ArgumentNullException(nameof(serializerToolkit));
            }

            this.unitOfWorkFactory = unitOfWorkFactory;
            this.serializerToolkit = serializerToolkit;
            _standardFocusLockingPlanImporter = standardFocusLockingPlanImporter;
            _focusProLockingPlanImporter = focusProLockingPlanImporter;
            _foreingLockingPlanImporter = foreignLockingPlanImporterr;
            _garveDexLockingPlanImporter = garveDexLockingPlanImporter;

        }

        /// <summary>
        /// Returns the ImportStatus of the whole import and mirrors it into importStatistic.Status
        /// on every path that reaches a sub-importer or the philosophy dispatch. The report and
        /// progress arguments may be null, because they are only used through the null-conditional
        /// helpers.
        /// </summary>
        public ImportStatus ImportLockingPlanFromXElement(
            XElement element,
            Dictionary<string, MemoryStream> attachments,
            IMessageBuilder reportMessage,
            IProgressIndicator progressIndicator,
            ImportLockingplanStatistic importStatistic,
            IImportLogger importLogger,
            IChangeTracker changesTracker,
            IJobManager jobManager,
            ICurrentUserManager currentUserManager)
        {
            if (importLogger == null)
            {
                throw new System.ArgumentNullException(nameof(importLogger));
            }

            if (jobManager == null)
            {
                throw new System.ArgumentNullException(nameof(jobManager));
            }

            if (currentUserManager == null)
            {
                throw new System.ArgumentNullException(nameof(currentUserManager));
            }

            // These must be stored before anything else, because the helpers and CreateRegisters
            // read the fields rather than the parameters.
            changeTracker = changesTracker;
            importLoggerService = importLogger;
            progress = progressIndicator;
            report = reportMessage;
            statistics = importStatistic;

            ReportProgress(0, 100);

            // A rejected version reports 100 percent before returning, so the progress indicator
            // does not stay at 0.
            if (!IsFileFormatVersionCompatible(element))
            {
                AppendMessage(LockingplanImportString.FileVersionNotCompatibile);
                importLoggerService.Error(LockingplanImportString.FileVersionNotCompatibile);

                ReportProgress(100, 100);

                return ImportStatus.FileVersionNotCompatible;
            }

            Lockingplan lockingPlan;

            try
            {
                // A deserialization failure returns ImportFailed and records one failed
                // Lockingplan entity. This path leaves importStatistic.Status untouched and
                // reports no final progress.
                lockingPlan = serializerToolkit.LockingPlanSerializer.ReadEntity(element);
            }
            catch (System.Exception ex)
            {
                AppendMessage(string.Format(ImportStrings.ImportUnexpectedError, TableNames.Lockingplan));
                importLoggerService.Error(string.Format(
                        ImportStrings.ImportUnexpectedErrorLog, "Lockingplan", ex));

                this.SetStatisticsForEntity("Lockingplan", 0, 1);

                return ImportStatus.ImportFailed;
            }

            // Plans exported by this program go to their own importer and return early. They skip the existing-plan
            // lookup, the philosophy dispatch and job generation, and they never set
            // IsDataRefreshAfterImportRequired.
            if (lockingPlan.SourceType == SourceType.GarveDexAccess)
            {

                // The GarveDex importer receives the attachments and the already parsed plan, so
                // the element is not read a second time here.
                ImportStatus garveDexStatus =
                    _garveDexLockingPlanImporter.ImportLockingPlan(element, attachments, reportMessage,
                        progressIndicator, statistics, importLoggerService, lockingPlan);

                switch (garveDexStatus)
                {
                    case ImportStatus.ImportSuccessful:
                        importStatistic.Status = ImportStatisticStatus.Success;
                        GarveDexApplication.LastImportedPlanId = lockingPlan.Id;
                        break;
                    // ImportSuccessfulWithDataErrors still counts as imported: the plan id is recorded as last
                    // imported, and the statistic is SuccessWithDataErrors instead of Failed.
                    case ImportStatus.ImportSuccessfulWithDataErrors:
                        importStatistic.Status = ImportStatisticStatus.SuccessWithDataErrors;
                        GarveDexApplication.LastImportedPlanId = lockingPlan.Id;
                        break;
                    default:
                        importStatistic.Status = ImportStatisticStatus.Failed;
                        break;
                };

                return garveDexStatus;
            }

            var isUpgrade = false;
            var isPhilosophyUpgrade = false;

            // The philosophy is taken from the incoming plan and drives both the upgrade check and
            // the dispatch switch below.
            var currentPhilosophy = lockingPlan.GetPhilosophy();

            using (IImportUnitOfWork unit = unitOfWorkFactory.CreateImportUnitOfWork())
            {
                // AsNoTracking keeps the stored plan out of the import context, whose unit of work
                // is disposed before any sub-importer runs. SingleOrDefault throws if more than
                // one stored plan has the same number and Imported flag.
                var existLockingPlan = unit.Context.Lockingplans
                    .AsNoTracking()
                    .SingleOrDefault(p => p.LockingplanNumber == lockingPlan.LockingplanNumber
                    && p.Imported == lockingPlan.Imported);

                if (existLockingPlan != null)
                {
                    isUpgrade = true;
                    var existPhilosophy = existLockingPlan.GetPhilosophy();

                    // Example: a stored Focus plan re-imported as FocusPro sets both isUpgrade and
                    // isPhilosophyUpgrade, while the same plan re-imported as Focus sets only
                    // isUpgrade.
                    isPhilosophyUpgrade = (existPhilosophy != currentPhilosophy);

                    // A change of philosophy on an existing plan is allowed only when the incoming
                    // plan is FocusPro. Any other philosophy change is rejected before any importer
                    // runs.
                    if (isPhilosophyUpgrade
                        && currentPhilosophy != Philosophy.FocusPro)
                    {
                        AppendMessage(string.Format(ImportStrings.ImportUnexpectedError, TableNames.Lockingplan));
                        importLoggerService.Error(string.Format(
                                ImportStrings.ImportUnexpectedErrorLog, "Lockingplan", string.Format("Upgrade {0} -> {1}", existPhilosophy, currentPhilosophy)));

                        SetStatisticsForEntity("Lockingplan", 0, 1);
                        return ImportStatus.ImportFailed;
                    }

                    // Copying the stored Id and State makes the sub-importers work on the existing
                    // row rather than creating a new plan.
                    lockingPlan.Id = existLockingPlan.Id;
                    lockingPlan.State = existLockingPlan.State;
                }
            }

            ImportStatus status;

            // An existing plan makes each importer use its NachImportLockingPlan entry point, and
            // a new plan uses ImportLockingPlan. ReportProgress is passed as a delegate, so the
            // sub-importer drives the same indicator.
            switch (currentPhilosophy)
            {
                case Philosophy.Standard:
                case Philosophy.Focus:
                    ReportProgress(0, 100);

                    if (isUpgrade)
                    {
                        status = _standardFocusLockingPlanImporter.NachImportLockingPlan(element, ReportProgress, CreateRegisters(), changeTracker, lockingPlan);

                        // Jobs are generated after a Standard or Focus update whatever status the
                        // importer returned, and only from changes held in the shared change
                        // tracker. Foreign and FocusPro imports generate no jobs here.
                        this.GenerateJobs(changeTracker, jobManager, currentUserManager, lockingPlan.Id);
                    }
                    else
                        status = _standardFocusLockingPlanImporter.ImportLockingPlan(element, ReportProgress, CreateRegisters(), changeTracker, lockingPlan);

                    break;

                case Philosophy.Foreign:
                    ReportProgress(0, 100);

                    status = isUpgrade
                        ? _foreingLockingPlanImporter.NachImportLockingPlan(element, ReportProgress, CreateRegisters(), changeTracker, lockingPlan)
                        : _foreingLockingPlanImporter.ImportLockingPlan(element, ReportProgress, CreateRegisters(), changeTracker, lockingPlan);

                    break;

                case Philosophy.FocusPro:
                    // Only the FocusPro import of a new plan also receives the attachments,
                    // together with a false flag.
                    ReportProgress(0, 100);

                    // The philosophy-upgrade check comes before the plain-upgrade check, because
                    // both flags are set when an existing plan changes to FocusPro.
                    if (isPhilosophyUpgrade)
                        status = _focusProLockingPlanImporter.UpgradeLockingPlan(element, ReportProgress, CreateRegisters(), changeTracker, lockingPlan);
                    else if (isUpgrade)
                        status = _focusProLockingPlanImporter.NachImportLockingPlan(element, ReportProgress, CreateRegisters(), changeTracker, lockingPlan);
                    else
                        status = _focusProLockingPlanImporter.ImportLockingPlan(element, ReportProgress, CreateRegisters(), attachments, changeTracker, lockingPlan, false);

                    break;

                default:
                    // An unknown philosophy is logged with its PhilosophyId but not appended to
                    // the report, and it falls through to the Failed statistic below.
                    importLoggerService.Error("Undefined philosophy id. {0}", lockingPlan.PhilosophyId);
                    status = ImportStatus.ImportFailed;
                    break;
            };

            // Both ImportSuccessful and ImportSuccessfulWithDataErrors mark the plan as last imported. A refresh is requested
            // only when an existing plan was updated.
            if (status == ImportStatus.ImportSuccessful || status == ImportStatus.ImportSuccessfulWithDataErrors)
            {
                GarveDexApplication.LastImportedPlanId = lockingPlan.Id;
                if (isUpgrade)
                {
                    GarveDexApplication.IsDataRefreshAfterImportRequired = true;
                }
            }

            switch (status)
            {
                case ImportStatus.ImportSuccessful:
                    importStatistic.Status = ImportStatisticStatus.Success;
                    break;
                case ImportStatus.ImportSuccessfulWithDataErrors:
                    importStatistic.Status = ImportStatisticStatus.SuccessWithDataErrors;
                    break;
                default:
                    importStatistic.Status = ImportStatisticStatus.Failed;
                    break;
            }

            return status;
        }

        /// <summary>
        /// Runs the job generation in the context of the imported plan. If the user's current plan
        /// differs, it switches to the imported plan and switches back in the finally block, so an
        /// exception during generation still restores the previous plan.
        /// </summary>
        private void GenerateJobs(IChangeTracker changesTracker, IJobManager jobManager, ICurrentUserManager currentUserManager, int lockingPlanId)
        {
            var currenntLockingPlanId = currentUserManager.GetCurrentLockingplanId();
            var switchLockingPlan = (currenntLockingPlanId != lockingPlanId);

            if (switchLockingPlan)
            {
                currentUserManager.SwitchLockingplan(lockingPlanId, true, false);
            }

            try
            {
                // Only changes to LogBatteryStatus, LogTransactions and AllowAccessOnError on
                // electronic components produce value jobs; the names come from PropertyHelper, so
                // they follow the property names.
                GenerateJobChanges<ElectronicComponent>(changesTracker, jobManager, ModifiedEntityType.ElectronicComponent,
                    PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(c => c.LogBatteryStatus),
                    PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(c => c.LogTransactions),
                    PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(c => c.AllowAccessOnError));

                GenerateUiuDeviceJobChanges(changesTracker, jobManager);
            }
            finally
            {
                if (switchLockingPlan)
                {
                    currentUserManager.SwitchLockingplan(currenntLockingPlanId, true, false);
                }
            }
        }

        /// <summary>
        /// Builds one FullRewriteModificationBlocking per UiuDevice whose tracked changes touch any
        /// of the six component slots, and sends all of them in a single GenerateChanges call. That
        /// call is made even when no device matched and the array is empty.
        /// </summary>
        private void GenerateUiuDeviceJobChanges(IChangeTracker changesTracker, IJobManager jobManager)
        {
            var findChanges = new[]
            {
                PropertyHelper.GetPropertiesName<UiuDevice, UiuComponent>(d => d.UiuComponent1),
                PropertyHelper.GetPropertiesName<UiuDevice, UiuComponent>(d => d.UiuComponent2),
                PropertyHelper.GetPropertiesName<UiuDevice, UiuComponent>(d => d.UiuComponent3),
                PropertyHelper.GetPropertiesName<UiuDevice, UiuComponent>(d => d.UiuComponent4),
                PropertyHelper.GetPropertiesName<UiuDevice, UiuComponent>(d => d.UiuComponent5),
                PropertyHelper.GetPropertiesName<UiuDevice, UiuComponent>(d => d.UiuComponent6),
            };

            // Example: a device with changes to UiuComponent2 and to some other property yields
            // one full-rewrite entry, because Any needs only one matching property name; names are
            // compared ordinally, so case must match exactly.
            var generateChanges = changesTracker.GetAllModifiedEntities<UiuDevice>().Where(e => e.Changes.Any(c => findChanges.Contains(c.PropertyName, System.StringComparer.Ordinal))).Select(e => new FullRewriteModificationBlocking(ModifiedEntityType.UiuDevice, (int)e.Id)).ToArray();

            jobManager.GenerateChanges(generateChanges);
        }

        /// <summary>
        /// Turns each matching property change of every tracked TEntity into a ValueModification
        /// carrying the old and new values. Entities whose changes match none of findChanges
        /// produce nothing, and each other entity gets its own GenerateChanges call.
        /// </summary>
        private void GenerateJobChanges<TEntity>(IChangeTracker changesTracker, IJobManager jobManager, ModifiedEntityType modifiedEntityType, params string[] findChanges)
            where TEntity : class
        {
            // The filtered change sequence is lazy and is only enumerated when the modifications
            // are built in the loop.
            var entityChanges = changesTracker.GetAllModifiedEntities<TEntity>().Select(c => new
            {
                Id = c.Id,
                Changes = c.Changes.Where(e => findChanges.Contains(e.PropertyName, System.StringComparer.Ordinal))
            });

            foreach (var entityChange in entityChanges)
            {
                // Example: an ElectronicComponent with changes to LogTransactions and to an
                // unrelated property yields one ValueModification for LogTransactions. The entity
                // Id is cast to int for the job.
                var modifications = entityChange.Changes.Select(f => new ValueModification(modifiedEntityType, (int)entityChange.Id, f.PropertyName, f.OldValue, f.NewValue)).ToArray();

                if (modifications.Any())
                {
                    jobManager.GenerateChanges(modifications);
                }
            }
        }

        /// <summary>
        /// Builds a new dictionary of eighteen registers, one per OperationType, on each call, so
        /// every sub-importer call starts with fresh register instances. They all share the current
        /// logger, report and statistics fields.
        /// </summary>
        private IDictionary<OperationType, IOperationRegister> CreateRegisters()
        {
            return new Dictionary<OperationType, IOperationRegister>()
            {
                { OperationType.LockingPlan, new LockingPlanRegister(importLoggerService, report, statistics) },
                { OperationType.ConceptPosition,new ConceptPositionRegister(importLoggerService, report,statistics)},
                { OperationType.Matrix, new MatrixRegister(importLoggerService, report,statistics)},
                { OperationType.Designation, new DesignationRegister(importLoggerService, report,statistics)},
                { OperationType.MediumTimeProfile, new MediumTimeProfileRegister(importLoggerService, report, statistics)},
                { OperationType.Medium, new MediumRegister(importLoggerService, report,statistics)},
                { OperationType.InitializationMedium, new InitializationMediumRegister(importLoggerService, report, statistics)},
                { OperationType.MechanicalComponent, new MechanicalComponentRegister(importLoggerService, report,statistics)},
                { OperationType.Calendar, new CalendarRegister(importLoggerService, report,statistics)},
                { OperationType.ComponentTimeProfile, new ComponentTimeProfileRegister(importLoggerService, report,statistics)},
                { OperationType.ElectronicComponent, new ElectronicComponentRegister(importLoggerService, report,statistics)},
                { OperationType.EntryPoint, new EntryPointRegister(importLoggerService, report,statistics)},
                { OperationType.Person, new PersonRegister(importLoggerService, report, statistics)},
                { OperationType.RightsList, new RightListRegister(importLoggerService, report, statistics)},
                { OperationType.ScList, new ScListRegister(importLoggerService, report, statistics)},
                { OperationType.UiuDevice, new UiuDeviceRegister(importLoggerService, report, statistics)},
                { OperationType.VntDevice, new VntDeviceRegister(importLoggerService, report, statistics)},
                { OperationType.Job, new JobRegister(importLoggerService, report, statistics)},
            };
        }

        /// <summary>
        /// Null-tolerant, because the progress indicator argument is never checked for null.
        /// </summary>
        private void ReportProgress(int done, int total)
        {
            progress?.SetProgress(done, total);
        }

        private void AppendMessage(string message)
        {
            report?.AppendLine(message);
        }

        /// <summary>
        /// Compares the dotted FileFormatVersion attribute part by part with the application
        /// version "1.0". A missing attribute or a blank value is accepted.
        /// </summary>
        private bool IsFileFormatVersionCompatible(XElement element)
        {
            var attribute = element.Attribute("FileFormatVersion");

            if (attribute != null)
            {
                var version = attribute.Value;

                if (string.IsNullOrWhiteSpace(version))
                {
                    return true;
                }

                // A non-numeric part such as "1.a" makes int.Parse throw, and that exception
                // leaves this method and the import method.
                int[] fileVersionParts = version.Split('.').Select(int.Parse).ToArray();

                if (!fileVersionParts.Any())
                {
                    return true;
                }

                int[] applicationVersionParts = "1.0".Split('.').Select(int.Parse).ToArray();

                // The first differing part decides. "1.1" is rejected because its second part 1
                // exceeds 0, "0.9" is accepted at the first part, and "1.0" is accepted after the
                // loop.
                for (int i = 0; i < fileVersionParts.Length; i++)
                {
                    if (applicationVersionParts.Length > i
                        && fileVersionParts[i] > applicationVersionParts[i])
                    {
                        return false;
                    }

                    if (applicationVersionParts.Length > i
                        && fileVersionParts[i] < applicationVersionParts[i])
                    {
                        break;
                    }

                    // A file version with more parts than the application version is rejected once
                    // all shared parts were equal: "1.0.1" reaches index 2, which equals the
                    // application length 2, and returns false.
                    if (applicationVersionParts.Length == i)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Records counts for a single entity, with zeros for the last two counters. Any exception
        /// from SetCounts is logged and swallowed, so the calling failure path still returns its
        /// own status.
        /// </summary>
        private void SetStatisticsForEntity(string entityName, int succeedCount, int failedCount)
        {
            try
            {
                statistics.SetCounts(entityName, succeedCount, failedCount, 0, 0);
            }
            catch (System.Exception ex)
            {
                importLoggerService.Error(ex, "SetStatisticsForEntityNotImported error.");
            }
        }
    }

}
