/*
 * Imports people, locking plans, mechanical components, entry points and media into the database
 * from CSV files or a sea data archive. It reports results through a shared message builder, an
 * import log and the system log. Each public Import method stores the caller's progress indicator
 * in a field, holds an exit block from the prevent-exit service while the work runs, and calls a
 * private Do method. The CSV imports open their own unit of work and let a CSV data importer parse
 * rows into entity objects. Each object is matched against stored rows, validated and attached as
 * Added or Modified, and the whole file is saved once at the end. The locking plan import first
 * opens and schema-checks the archive, then hands the XML to the locking plan importer and folds
 * its statistic into RequiresFullJob and Message.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Common.Localization.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Media;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.People;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.ImportExport.Common;
using ObroRio.EasyAccess.ImportExport.Common.Facades;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Schema;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using ObroRio.EasyAccess.ImportExport.Services.Import;
using ObroRio.EasyAccess.ImportExport.Services.Notifications;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;
using Utility.Logging;

namespace ObroRio.EasyAccess.ImportExport.Services
{
    /// <summary>
    /// Keeps per-call results in its public properties and the current progress indicator in a
    /// field, so values read after an import belong to the most recent call.
    /// </summary>
    public class ImportService : IImportService
    {
        /// <summary>
        /// Formats one validation error with the row's entity Id, for example "some error ID: 42"
        /// for a row with Id 42, or "ID: 0" for a row meant to be new.
        /// </summary>
        private const string ValidationErrorStringFormat = "{0} ID: {1}";
        /// <summary>
        /// The single line added to Message when the final save of a mechanical component, entry
        /// point or media import throws; the exception text goes only to the import log.
        /// </summary>
        private const string ValidationErrorMessage = "Error importing csv.";

        private readonly IForeignMediaManager foreignMediaManager;
        private readonly ILoggingManager loggingManager;
        private readonly ILockingPlanImporter lockingPlanImporter;
        private readonly ISerializerToolkit serializerToolkit;
        private readonly ILogger logger;
        /// <summary>
        /// UI culture captured when the service is built; DoPeopleImport applies it to the thread
        /// that runs the people import, so localized report strings use it.
        /// </summary>
        private readonly CultureInfo cultureInfo;
        private readonly IFileSecurity fileSecurity;
        private readonly IImportLogger importLogger;
        private readonly ISchemaValidator schemaValidator;
        private readonly IJobManager jobManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IPreventExitService preventExitService;
        /// <summary>
        /// Set by each public Import method before work starts and read by ReportProgress and
        /// DoLockingPlanImport; when it is null, ReportProgress does nothing.
        /// </summary>
        private IProgressIndicator progress;

        #region Public Properties

        /// <summary>
        /// Collects the user-facing report. The locking plan import and the three plan-bound CSV
        /// imports clear it first, while the people import writes to its CSV importer's report and
        /// PeopleImportInfo instead.
        /// </summary>
        public IMessageBuilder Message { get; private set; }

        /// <summary>
        /// Set from the CSV importer's ResultMessage at the end of each people import, whether or
        /// not the file could be prepared.
        /// </summary>
        public string PeopleImportInfo { get; private set; }

        /// <summary>
        /// Taken from the locking plan importer's result, or set to ImportFailed when there is no
        /// data stream or the XML fails schema validation.
        /// </summary>
        public ImportStatus LockingPlanImportStatus { get; private set; }

        /// <summary>
        /// Reset to false at the start of each locking plan import and set to true when the import
        /// statistic reports deleted records or asks for a full job.
        /// </summary>
        public bool RequiresFullJob { get; private set; }

        #endregion Public Properties

        /// <summary>
        /// Stores the dependencies and captures the current UI culture; throws
        /// ArgumentNullException when the message builder, file security, foreign media manager,
        /// logging manager, serializer toolkit, logger, import logger, validator, job manager or
        /// current user manager is null.
        /// </summary>
        public ImportService(
            IMessageBuilder messageBuilder,
            IFileSecurity fileSecurity,
            IForeignMediaManager foreignMediaManager,
            ILoggingManager loggingManager,
            ILockingPlanImporter lockingPlanImporter,
            ISerializerToolkit serializerToolkit,
            ILogger logger,
            IImportLogger importLogger,
            ISchemaValidator validator,
            IJobManager jobManager,
            ICurrentUserManager currentUserManager,
            IPreventExitService preventExitService)
        {
            if (messageBuilder == null)
            {
                throw new ArgumentNullException("messageBuilder");
            }

            if (fileSecurity == null)
            {
                throw new ArgumentNullException("fileSecurity");
            }

            if (foreignMediaManager == null)
            {
                throw new ArgumentNullException("foreignMediaManager");
            }

            if (loggingManager == null)
            {
                throw new ArgumentNullException("loggingManager");
            }

            if (serializerToolkit == null)
            {
                throw new ArgumentNullException("serializerToolkit");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            if (importLogger == null)
            {
                throw new ArgumentNullException("importLogger");
            }

            if (validator == null)
            {
                throw new ArgumentNullException("validator");
            }

            if (jobManager == null)
            {
                throw new ArgumentNullException("jobManager");
            }

            if (currentUserManager == null)
            {
                throw new ArgumentNullException("currentUserManager");
            }

            Message = messageBuilder;
            this.fileSecurity = fileSecurity;
            this.foreignMediaManager = foreignMediaManager;
            this.loggingManager = loggingManager;
            this.lockingPlanImporter = lockingPlanImporter;
            this.serializerToolkit = serializerToolkit;
            this.logger = logger;
            this.importLogger = importLogger;
            this.schemaValidator = validator;
            this.jobManager = jobManager;
            this.currentUserManager = currentUserManager;
            this.preventExitService = preventExitService;
            cultureInfo = CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// Parses the people CSV, turns each row into an add or an overwrite of a person, saves all
        /// accepted rows in one call, and records a report, a statistic and a system log entry.
        /// </summary>
        private void DoPeopleImport(string fileName)
        {
            var localPeopleImportStatistic = new ImportPeopleStatistic();

            Thread.CurrentThread.CurrentUICulture = cultureInfo;

            using (var unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                string systemImportResultLog;
                var saveFailed = false;

                var peopleRepository = new PersonRepository(unitOfWork, logger);
                var personStatusRepository = new PersonStatusRepository(unitOfWork, logger);
                var personGroupRepository = new PersonGroupRepository(unitOfWork, logger);

                // Inverts the id-to-name maps to name-to-id so the CSV importer can resolve status
                // and group names; ToDictionary throws ArgumentException if two statuses or two
                // groups share a name.
                var personStatuses =
                    personStatusRepository.GetIdsAndNamesDictionary().ToDictionary(s => s.Value, s => s.Key);

                var personGroups =
                    personGroupRepository.GetIdsAndNamesDictionary().ToDictionary(g => g.Value, g => g.Key);

                var csvImporter = new PeopleCsvDataImporter(fileName, personStatuses, personGroups);

                // When preparation fails nothing is attached or saved, and systemImportResultLog
                // takes the importer's ResultMessage instead.
                if (csvImporter.TryPrepareData())
                {
                    var totalItems = csvImporter.DataToImport.Count;
                    var currentItemPosition = 0;
                    var resultMessageBuilder = new StringBuilder();

                    foreach (var item in csvImporter.DataToImport)
                    {
                        // Reports the count done before this row, so with 4 rows the bar shows 0,
                        // 25, 50 and 75, and this loop never reports 100.
                        ReportProgress(currentItemPosition, totalItems);
                        currentItemPosition += 1;

                        // Defaults describe a brand-new person; the branch below changes them when
                        // a stored person has the same personal ID.
                        var newPersonSuccessful = PeopleImportStrings.AddedNewPersonSuccessful;
                        var message = "New person was added successfully ";
                        var isNewCompanyEmployee = true;

                        // Only the personal ID decides whether a row collides with a stored
                        // person; names play a part only in the lookup inside.
                        if (peopleRepository.All.Any(p => p.PersonalId == item.ObjectToImport.PersonalId))
                        {
                            // The lookup is by name and personal ID. The personal ID is compared
                            // again afterwards, so a name match carrying a different personal ID still falls into
                            // the "add with deleted personal number" branch. AsNoTracking keeps
                            // this copy out of the context, so the imported object can be attached
                            // as Modified under the same key without a tracking conflict.
                            var existingRecordWithSamePersonalId = peopleRepository
                                .All
                                .AsNoTracking()
                                .FirstOrDefault(p => p.FirstName == item.ObjectToImport.FirstName
                                                     && p.LastName == item.ObjectToImport.LastName
                                                     && p.PersonalId == item.ObjectToImport.PersonalId);

                            if (existingRecordWithSamePersonalId != null &&
                                existingRecordWithSamePersonalId.PersonalId == item.ObjectToImport.PersonalId)
                            {
                                // Copying the stored Id and Timestamp onto the imported object
                                // lets it replace the stored row when it is attached as Modified
                                // below.
                                item.ObjectToImport.Id = existingRecordWithSamePersonalId.Id;
                                item.ObjectToImport.Timestamp = existingRecordWithSamePersonalId.Timestamp;
                                item.ObjectToImport.PersonalId = existingRecordWithSamePersonalId.PersonalId;
                                isNewCompanyEmployee = false;
                                newPersonSuccessful = PeopleImportStrings.OverwritePersonSuccessful;
                                message = "Person was overwritten successfully";
                            }
                            else
                            {
                                // A personal ID already held by someone with a different name is
                                // dropped, so the row is still added as a new person, just without
                                // the number.
                                item.ObjectToImport.PersonalId = null;
                                newPersonSuccessful =
                                    PeopleImportStrings.AddedNewPersonSuccessfulWithDeletedPersonalNumber;
                                message = "New person was added successfully, personal number was deleted";
                            }
                        }

                        // Validation runs on the adjusted object, so a cleared personal ID is
                        // validated as null.
                        var validationResult = peopleRepository.Validate(item.ObjectToImport);

                        if (validationResult.IsValid)
                        {
                            // Only valid rows are attached to the unit of work, so rejected rows
                            // never reach SaveChanges.
                            var entityState = isNewCompanyEmployee ? EntityState.Added : EntityState.Modified;
                            unitOfWork.SetEntityState(item.ObjectToImport, entityState);
                            resultMessageBuilder.AppendLine(string.Format(
                                newPersonSuccessful,
                                item.ObjectToImport.FirstName,
                                item.ObjectToImport.LastName));

                            importLogger.Info(message);

                            // Row-level errors from the CSV importer are logged and reported but
                            // do not stop the row from being imported; with no errors the empty
                            // AppendLine still adds a blank line after the success entry.
                            var errorMessages = item.HasErrors ? item.GetErrorMessagesText() : string.Empty;

                            if (errorMessages != string.Empty)
                            {
                                importLogger.Error(errorMessages);
                            }

                            resultMessageBuilder.AppendLine(errorMessages);

                            localPeopleImportStatistic.ImportedRecords++;
                        }
                        else
                        {
                            // A rejected row gets a failure line followed by one " - " line per
                            // property error, and is counted in NotImportedRecords.
                            resultMessageBuilder.AppendLine(string.Format(
                                PeopleImportStrings.AddingOfPersonRowFailed,
                                item.ObjectToImport.FirstName,
                                item.ObjectToImport.LastName));

                            var errorsBuilder = new StringBuilder();

                            foreach (var error in validationResult.PropertyValidationErrors)
                            {
                                errorsBuilder.AppendLine(" - " + error.ErrorMessage);
                            }

                            resultMessageBuilder.AppendLine(errorsBuilder.ToString());

                            importLogger.Error(errorsBuilder.ToString());

                            localPeopleImportStatistic.NotImportedRecords++;
                        }
                    }

                    try
                    {
                        // One save commits every attached row, so a failure here stores none of
                        // the rows from the file.
                        unitOfWork.SaveChanges();

                        resultMessageBuilder.AppendLine(PeopleImportStrings.ImportFinished);

                        importLogger.Info("Person import finished!");

                        csvImporter.ReportResult.AppendLine(resultMessageBuilder.ToString());

                        systemImportResultLog = SystemLogMessage.ImportCsvSuccessResult;
                        // Any rejected row downgrades the result to SuccessWithDataErrors, even
                        // though the save itself succeeded.
                        localPeopleImportStatistic.Status = localPeopleImportStatistic.NotImportedRecords > 0
                            ? ImportStatisticStatus.SuccessWithDataErrors
                            : ImportStatisticStatus.Success;
                    }
                    catch (Exception exception)
                    {
                        // On failure the per-row report is discarded and replaced by a single
                        // failure line; the statistic keeps its counts, but its Status is not set
                        // in this branch.
                        csvImporter.ReportResult.Clear();

                        csvImporter.ReportResult.AppendLine(string.Format(
                            "{0} Error message: {1}",
                            PeopleImportStrings.SavingToDbFailed,
                            exception.Message));

                        systemImportResultLog = exception.Message;
                        saveFailed = true;

                        importLogger.Error("Saving to DB failed! {0}", exception.Message);
                    }

                    logger.Info(systemImportResultLog);
                }
                else
                {
                    systemImportResultLog = csvImporter.ResultMessage;
                }

                // The statistic summary is appended whether the file was saved, failed to save or
                // could not be prepared.
                csvImporter.ReportResult.AppendLine(localPeopleImportStatistic.GetStatisticString());
                importLogger.Info(localPeopleImportStatistic.GetStatisticString());

                PeopleImportInfo = csvImporter.ResultMessage;

                // The system log entry embeds the success text, the exception message or the
                // importer's ResultMessage, depending on which path ran.
                loggingManager.CreateNewSystemLog(
                    Data.Model.Logging.LogEvent.ImportCsv,
                    string.Format(SystemLogMessage.ImportCsv, systemImportResultLog),
                    true);

                // This second save is skipped when the save above failed.
                if (!saveFailed)
                {
                    unitOfWork.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Loads the whole XML into memory, runs the locking plan importer over it with the
        /// attachments, and returns a Lockingplan deserialized from the same XML rather than one
        /// read back from the database; returns null when there is no stream.
        /// </summary>
        private Lockingplan DoLockingPlanImport(Stream fileStream, Dictionary<string,
            MemoryStream> attachments, IMessageBuilder reportMessage, ImportLockingplanStatistic importStatistic)
        {
            if (fileStream == null)
            {
                reportMessage.AppendLine("nothing to import");
                importLogger.Info("nothing to import");
                LockingPlanImportStatus = ImportStatus.ImportFailed;

                return null;
            }

            // XElement.Load reads the XML from the stream's current position to its end.
            var xContent = System.Xml.Linq.XElement.Load(fileStream);

            // Resets the bar to 0 before the importer takes over; the importer reports through a
            // PartialProgressIndicator built on the shared indicator with the values 40, 90 and
            // 100.
            ReportProgress(0, 100);
            var progressIndicator = new PartialProgressIndicator(progress, 40, 90, 100);

            // The returned status goes to LockingPlanImportStatus, while the system-log result
            // below is chosen from importStatistic.Status.
            LockingPlanImportStatus = lockingPlanImporter.ImportLockingPlanFromXElement(
                                                                    xContent,
                                                                    attachments,
                                                                    reportMessage,
                                                                    progressIndicator,
                                                                    importStatistic,
                                                                    importLogger,
                                                                    new ChangeTracker(),
                                                                    jobManager,
                                                                    currentUserManager);

            reportMessage.AppendLine(LockingplanImportString.LockingplanImportFinished);
            importLogger.Info("Locking plan import finished!");

            // ReadEntity works on the same parsed element, and its LockingplanNumber names the
            // plan in the system log entry.
            var lockingPlan = serializerToolkit.LockingPlanSerializer.ReadEntity(xContent);

            string importResultMessage;

            // Both Success and SuccessWithDataErrors count as success in the system log. Every
            // other status is logged as failed.
            switch (importStatistic.Status)
            {
                case ImportStatisticStatus.Success:
                case ImportStatisticStatus.SuccessWithDataErrors:
                    importResultMessage = SystemLogMessage.ImportNavisionSuccessResult;
                    break;
                default:
                    importResultMessage = SystemLogMessage.ImportNavisionFailedResult;
                    break;
            }

            loggingManager.CreateNewSystemLog(
                Data.Model.Logging.LogEvent.ImportFromNavision,
                string.Format(
                    SystemLogMessage.ImportNavision,
                    lockingPlan.LockingplanNumber,
                    importResultMessage),
                true);

            return lockingPlan;
        }

        /// <summary>
        /// Upserts the mechanical components of one locking plan: a row whose Id and plan match a
        /// stored component overwrites it, a row with Id 0 is added to lockingPlanId, and any other
        /// row is skipped.
        /// </summary>
        private void DoMechanicalComponentsImport(string fileName, int lockingPlanId)
        {
            Message.Clear();

            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentUICulture;

            using (var unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                var mechanicalComponentRepository = new ForeignMechanicalComponentRepository(unitOfWork, logger);
                var csvImporter = new MechanicalComponentCsvDataImporter(fileName, lockingPlanId);

                if (csvImporter.TryPrepareData())
                {
                    foreach (var item in csvImporter.DataToImport)
                    {
                        var isNewMechanicalComponent = true;

                        // Matches on both Id and the row's own LockingplanId, so an Id that exists
                        // only in another plan counts as not found.
                        if (mechanicalComponentRepository.All.Any(mc => mc.Id == item.ObjectToImport.Id
                            && mc.LockingplanId == item.ObjectToImport.LockingplanId))
                        {
                            var existingRecordWithSameId = mechanicalComponentRepository
                                .All
                                .AsNoTracking()
                                .FirstOrDefault(mc => mc.Id == item.ObjectToImport.Id
                                    && mc.LockingplanId == item.ObjectToImport.LockingplanId);

                            if (existingRecordWithSameId != null)
                            {
                                // Carrying over the stored Id, Timestamp and plan lets the row
                                // replace the stored component when it is attached as Modified.
                                item.ObjectToImport.Id = existingRecordWithSameId.Id;
                                item.ObjectToImport.Timestamp = existingRecordWithSameId.Timestamp;
                                item.ObjectToImport.LockingplanId = existingRecordWithSameId.LockingplanId;
                                isNewMechanicalComponent = false;
                            }
                        }
                        else
                        {
                            // A nonzero Id with no match in this plan is skipped without a message
                            // or validation; only Id 0 rows become new components.
                            if (item.ObjectToImport.Id != 0)
                            {
                                continue;
                            }

                            // New components are placed in the target plan whatever plan the row
                            // carried.
                            item.ObjectToImport.LockingplanId = lockingPlanId;
                        }

                        var validationResult = mechanicalComponentRepository.Validate(item.ObjectToImport);

                        if (validationResult.IsValid)
                        {
                            var entityState = isNewMechanicalComponent
                                                  ? EntityState.Added
                                                  : EntityState.Modified;

                            // Invalid rows are only reported, never attached, so they drop out of
                            // the save below.
                            unitOfWork.SetEntityState(item.ObjectToImport, entityState);
                        }
                        else
                        {
                            var errorMessages = new StringBuilder();

                            foreach (var error in validationResult.PropertyValidationErrors)
                            {
                                errorMessages.AppendLine(string.Format(ValidationErrorStringFormat,
                                    error.ErrorMessage, item.ObjectToImport.Id));
                            }

                            importLogger.Error(errorMessages.ToString());
                            Message.AppendLine(errorMessages.ToString());
                        }
                    }

                    try
                    {
                        // All attached rows are saved together; if this throws, none are stored
                        // and Message gets only ValidationErrorMessage.
                        unitOfWork.SaveChanges();
                    }
                    catch (Exception exception)
                    {
                        importLogger.Error(exception.Message);
                        Message.AppendLine(ValidationErrorMessage);
                    }
                }

                // Messages from the CSV importer are appended even when preparation failed and the
                // loop never ran.
                if (csvImporter.ReportResult.Length > 0)
                {
                    Message.AppendLine(csvImporter.ReportResult.ToString());
                }
            }
        }

        /// <summary>
        /// Upserts entry points of one plan with the same match, add or skip rule as mechanical
        /// components, scoped through AllForLockingplan. Existing entry points keep their stored
        /// order number, and new ones get numbers in steps of 100 above the plan's highest.
        /// </summary>
        private void DoEntryPointImport(string fileName, int lockingPlanId)
        {
            Message.Clear();

            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentUICulture;

            using (var unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                var entryPointRepository = new EntryPointRepository(unitOfWork, logger);

                // The plan's hierarchies are handed to the CSV importer so rows can be linked to
                // them.
                var hierarchies = unitOfWork.Context.Hierarchies.Where(h => h.LockingplanId == lockingPlanId).ToList();

                // DefaultIfEmpty yields one null for a plan without entry points, which the
                // selector turns into 0, so Max does not throw on an empty set; with a stored
                // maximum of 300 the first new entry point gets 400.
                var maxOrderNumber = entryPointRepository
                    .AllForLockingplan(lockingPlanId)
                    .DefaultIfEmpty()
                    .Max(e => e == null ? 0 : e.OrderNumber);

                var csvImporter = new EntryPointCsvDataImporter(fileName, hierarchies, lockingPlanId);

                if (csvImporter.TryPrepareData())
                {
                    foreach (var item in csvImporter.DataToImport)
                    {
                        var isNewEntryPoint = true;

                        if (entryPointRepository.AllForLockingplan(lockingPlanId)
                            .Any(ep => ep.Id == item.ObjectToImport.Id &&
                                ep.LockingplanId == item.ObjectToImport.LockingplanId))
                        {
                            var existingRecordWithSameId = entryPointRepository
                                .AllForLockingplan(lockingPlanId)
                                .AsNoTracking()
                                .FirstOrDefault(ep => ep.Id == item.ObjectToImport.Id &&
                                    ep.LockingplanId == item.ObjectToImport.LockingplanId);

                            if (existingRecordWithSameId != null)
                            {
                                item.ObjectToImport.Id = existingRecordWithSameId.Id;
                                item.ObjectToImport.Timestamp = existingRecordWithSameId.Timestamp;
                                item.ObjectToImport.LockingplanId = existingRecordWithSameId.LockingplanId;
                                // Existing entry points keep their stored order, so importing a
                                // file again does not reorder them.
                                item.ObjectToImport.OrderNumber = existingRecordWithSameId.OrderNumber;

                                // Syncs the foreign key with the Hierarchy navigation the imported
                                // object carries, so that link is what gets saved.
                                if (item.ObjectToImport.Hierarchy != null)
                                {
                                    item.ObjectToImport.HierarchyId = item.ObjectToImport.Hierarchy.Id;
                                }


                                isNewEntryPoint = false;
                            }
                        }
                        else
                        {
                            if (item.ObjectToImport.Id != 0)
                            {
                                continue;
                            }

                            item.ObjectToImport.LockingplanId = lockingPlanId;

                            // Incremented before validation, so a new row that fails validation
                            // still uses up its step and leaves a gap, for example 400 followed by
                            // 600.
                            maxOrderNumber += 100;
                            item.ObjectToImport.OrderNumber = maxOrderNumber;

                            var currentHierarchy = item.ObjectToImport.Hierarchy;

                            // Walks from the entry point's hierarchy up through Parent and stamps
                            // every level with the target plan, so hierarchy nodes brought in with
                            // a new row belong to that plan too.
                            while (currentHierarchy != null)
                            {
                                currentHierarchy.LockingplanId = lockingPlanId;
                                currentHierarchy = currentHierarchy.Parent;
                            }
                        }

                        var validationResult = entryPointRepository.Validate(item.ObjectToImport);

                        if (validationResult.IsValid)
                        {
                            var entityState = isNewEntryPoint
                                                  ? EntityState.Added
                                                  : EntityState.Modified;

                            unitOfWork.SetEntityState(item.ObjectToImport, entityState);
                        }
                        else
                        {
                            var errorMessages = new StringBuilder();

                            foreach (var error in validationResult.PropertyValidationErrors)
                            {
                                errorMessages.AppendLine(string.Format(ValidationErrorStringFormat,
                                    error.ErrorMessage, item.ObjectToImport.Id));
                            }

                            importLogger.Error(errorMessages.ToString());
                            Message.AppendLine(errorMessages.ToString());
                        }
                    }

                    try
                    {
                        unitOfWork.SaveChanges();
                    }
                    catch (Exception exception)
                    {
                        importLogger.Error(exception.Message);
                        Message.AppendLine(ValidationErrorMessage);
                    }
                }

                if (csvImporter.ReportResult.Length > 0)
                {
                    Message.AppendLine(csvImporter.ReportResult.ToString());
                }
            }
        }

        /// <summary>
        /// Upserts the foreign media of one plan with the same match, add or skip rule. For an
        /// existing medium the article, designation, amount, management status and medium type come
        /// from the stored row, and only the article's bow colour is taken from the file.
        /// </summary>
        private void DoMediaImport(string fileName, int lockingPlanId)
        {
            Message.Clear();

            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentUICulture;

            using (var unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                var foreignMediumRepository = new ForeignMediumRepository(unitOfWork, logger);
                var csvImporter = new MediaCsvDataImporter(fileName, foreignMediaManager);

                if (csvImporter.TryPrepareData())
                {
                    foreach (var item in csvImporter.DataToImport)
                    {
                        var isNewMedia = true;

                        // Existence is checked by Id and plan, but the fetch below filters by Id
                        // only and loads the Article, so the condition after it compares the plan
                        // again.
                        if (foreignMediumRepository.All.Any(ep => ep.Id == item.ObjectToImport.Id &&
                            ep.LockingplanId == item.ObjectToImport.LockingplanId))
                        {
                            var existingRecordWithSameId = foreignMediumRepository
                                .AllIncluding(m => m.Article)
                                .AsNoTracking()
                                .FirstOrDefault(ep => ep.Id == item.ObjectToImport.Id);

                            if (existingRecordWithSameId != null && existingRecordWithSameId.Id == item.ObjectToImport.Id
                                && existingRecordWithSameId.LockingplanId == item.ObjectToImport.LockingplanId)
                            {
                                item.ObjectToImport.Id = existingRecordWithSameId.Id;
                                item.ObjectToImport.Timestamp = existingRecordWithSameId.Timestamp;
                                item.ObjectToImport.LockingplanId = existingRecordWithSameId.LockingplanId;
                                item.ObjectToImport.ArticleId = existingRecordWithSameId.ArticleId;
                                // The bow colour is kept before the stored Article replaces the
                                // imported one and is then written onto it, making it the one
                                // article value the file can change.
                                var navisionBowColor = item.ObjectToImport.Article.BowColor;
                                item.ObjectToImport.Article = existingRecordWithSameId.Article;
                                item.ObjectToImport.Article.BowColor = navisionBowColor;
                                // Designation, amount, management status and medium type are
                                // copied from the stored row, so a file cannot change them for an
                                // existing medium.
                                item.ObjectToImport.DesignationId = existingRecordWithSameId.DesignationId;
                                item.ObjectToImport.Designation = existingRecordWithSameId.Designation;
                                item.ObjectToImport.Amount = existingRecordWithSameId.Amount;
                                item.ObjectToImport.MediumManagementStatusId =
                                    existingRecordWithSameId.MediumManagementStatusId;
                                item.ObjectToImport.MediumManagementStatus =
                                    existingRecordWithSameId.MediumManagementStatus;
                                item.ObjectToImport.MediumTypeId = existingRecordWithSameId.MediumTypeId;
                                item.ObjectToImport.MediumType = existingRecordWithSameId.MediumType;

                                isNewMedia = false;
                            }
                        }
                        else
                        {
                            if (item.ObjectToImport.Id != 0)
                            {
                                continue;
                            }

                            item.ObjectToImport.LockingplanId = lockingPlanId;
                        }

                        var validationResult = foreignMediumRepository.Validate(item.ObjectToImport);

                        if (validationResult.IsValid)
                        {
                            var entityState = isNewMedia
                                                  ? EntityState.Added
                                                  : EntityState.Modified;

                            // The article is attached with the same state as the medium, so a new
                            // medium adds its article and an existing medium updates the stored
                            // article with the new bow colour.
                            unitOfWork.SetEntityState(item.ObjectToImport.Article, entityState);
                            unitOfWork.SetEntityState(item.ObjectToImport, entityState);
                        }
                        else
                        {
                            var errorMessages = new StringBuilder();

                            foreach (var error in validationResult.PropertyValidationErrors)
                            {
                                errorMessages.AppendLine(string.Format(ValidationErrorStringFormat,
                                    error.ErrorMessage, item.ObjectToImport.Id));
                            }

                            importLogger.Error(errorMessages.ToString());
                            Message.AppendLine(errorMessages.ToString());
                        }
                    }

                    try
                    {
                        unitOfWork.SaveChanges();
                    }
                    catch (Exception exception)
                    {
                        importLogger.Error(exception.Message);
                        Message.AppendLine(ValidationErrorMessage);
                    }
                }

                if (csvImporter.ReportResult.Length > 0)
                {
                    Message.AppendLine(csvImporter.ReportResult.ToString());
                }
            }
        }

        /// <summary>
        /// Turns done out of total into a whole percent: total / 100 is the size of one percent and
        /// done is divided by it, then truncated by the int cast; for done 3 of 12 that is 3 / 0.12
        /// = 25.
        /// </summary>
        private void ReportProgress(int done, int total)
        {
            if (progress == null)
            {
                return;
            }

            const double Quotient = 100;
            var percent = (int)(done / (total / Quotient));
            progress.SetProgressPercent(percent);
        }

        #region Public methods

        /// <summary>
        /// The exit block is released when the using ends, also when the import throws; results are
        /// read from PeopleImportInfo.
        /// </summary>
        public void ImportPeopleFromCsvFile(string fileName, IProgressIndicator progressIndicator)
        {
            progress = progressIndicator;
            importLogger.Info("Import people from csv file started");
            using (preventExitService.StartBlocking())
            {
                DoPeopleImport(fileName);
            }
        }

        /// <summary>
        /// Returns the imported locking plan, or null when the archive cannot be opened, does not
        /// hold exactly one backup, or fails schema validation; exceptions from the import itself
        /// are logged and rethrown.
        /// </summary>
        public Lockingplan ImportLockingPlanFromFile(string fileName, IProgressIndicator progressIndicator)
        {
            RequiresFullJob = false;

            progress = progressIndicator;

            Message.Clear();

            var localLockingplanImportStatistic = new ImportLockingplanStatistic();
            BackupData backupData;

            try
            {
                // An archive with zero or several backups is handled like an unreadable file: the
                // InvalidDataException lands in the catch below, which logs it, adds the failure
                // message and returns null without changing LockingPlanImportStatus.
                var backupDatas = fileSecurity.OpenSeaDataArchive(fileName);
                if (backupDatas.Count != 1)
                {
                    throw new InvalidDataException();
                }

                backupData = backupDatas.First();
            }
            catch (Exception exception)
            {
                importLogger.Error("Sea data file opening error {0}", exception);
                Message.AppendLine(LockingplanImportString.OpeningSeaDataFileFailed);
                return null;
            }

            Message.AppendLine(LockingplanImportString.OpeningSeaDataFileSucceed);

            // At most the first 10 validation errors and warnings are written to the import log.
            if (!schemaValidator.IsValidFile(backupData.Data, SchemaType.LockingPlan))
            {
                importLogger.Error(
                    "Xml file is not valid.{0}{1}",
                        Environment.NewLine,
                        string.Join(Environment.NewLine, schemaValidator.ValidationErrorsAndWarnings.Take(10)));

                Message.AppendLine(ImportStrings.NotValidXmlMessage);
                LockingPlanImportStatus = ImportStatus.ImportFailed;
                return null;
            }

            Lockingplan lockingPlan;

            try
            {
                // Only the database import runs under the exit block; opening and validating the
                // archive happen before it.
                using (preventExitService.StartBlocking())
                {
                    lockingPlan = DoLockingPlanImport(
                        backupData.Data,
                        backupData.Attachments,
                        Message,
                        localLockingplanImportStatistic);
                }
            }
            catch (Exception exception)
            {
                importLogger.Error("Import locking plan error. {0}", exception);
                // On rethrow the statistic summary is not appended to Message and RequiresFullJob
                // keeps the false it was reset to.
                throw;
            }

            if (localLockingplanImportStatistic.HasDeletedRecords ||
                localLockingplanImportStatistic.RequiresFullJob)
            {
                RequiresFullJob = true;
            }

            Message.AppendLine(localLockingplanImportStatistic.GetStatisticString());
            importLogger.Info(localLockingplanImportStatistic.GetStatisticString());

            return lockingPlan;
        }

        /// <summary>
        /// Results and errors are read from Message, which the import clears first.
        /// </summary>
        public void ImportMechanicalComponentFromCsvFile(string fileName, int lockingPlanId, IProgressIndicator progressIndicator)
        {
            progress = progressIndicator;
            using (preventExitService.StartBlocking())
            {
                DoMechanicalComponentsImport(fileName, lockingPlanId);
            }
        }

        /// <summary>
        /// Results and errors are read from Message, which the import clears first.
        /// </summary>
        public void ImportEntryPointFromCsvFile(string fileName, int lockingPlanId, IProgressIndicator progressIndicator)
        {
            progress = progressIndicator;
            using (preventExitService.StartBlocking())
            {
                DoEntryPointImport(fileName, lockingPlanId);
            }
        }

        /// <summary>
        /// Results and errors are read from Message, which the import clears first.
        /// </summary>
        public void ImportMediaFromCsvFile(string fileName, int lockingPlanId, IProgressIndicator progressIndicator)
        {
            progress = progressIndicator;
            using (preventExitService.StartBlocking())
            {
                DoMediaImport(fileName, lockingPlanId);
            }
        }
        #endregion Public methods
    }
}
