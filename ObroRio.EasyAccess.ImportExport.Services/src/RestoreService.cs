/*
 * Restores application data either from a SQL backup file or from a sea data archive, and reports
 * to the user through the Message builder and to the restore logger and system log. The archive
 * path opens the archive and schema-validates every locking plan, people and system-data entry. It
 * then asks the user to confirm, wipes the database through DataDeleter, and restores each locking
 * plan, then the people, then the settings. One RestoreStatistic and one media dictionary are
 * shared across those steps. Both public methods hold an exit block from IPreventExitService for
 * their whole run and set the progress field that the per-step PartialProgressIndicators wrap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Transactions;
using System.Xml.Linq;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Common.Localization.Presentation.Restore;
using ObroRio.EasyAccess.Common.Localization.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common.Facades;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Schema;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using ObroRio.EasyAccess.ImportExport.Services.Deletion;
using ObroRio.EasyAccess.ImportExport.Services.Notifications;
using ObroRio.EasyAccess.ImportExport.Services.Restore;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;
using ObroRio.EasyAccess.Common.Core.Firmware;

namespace ObroRio.EasyAccess.ImportExport.Services
{
    public class RestoreService : IRestoreService
    {
        #region fields

        private readonly IFileSecurity fileSecurity;
        private readonly ILockingplanManager lockingplanManager;
        private readonly IUiServicesFacade uiServicesFacade;
        private readonly ILoggingManager loggingManager;
        private readonly ISerializerToolkit serializerToolkit;
        private readonly IComponentsFirmware componentsFirmware;
        private readonly ISchemaValidator schemaValidator;
        private readonly IUnitOfWorkFactory unitOfWorkFactory;
        private readonly IRestoreLogger restoreLogger;
        private readonly ICurrentUserManager userManager;
        private readonly IPreventExitService preventExitService;
        private readonly ILifetimeScope scope;
        private readonly IXmlSerializerFactory serializerFactory;

        /// <summary>
        /// Overwritten at the start of each public restore call; every PartialProgressIndicator
        /// created for a step wraps this value.
        /// </summary>
        private IProgressIndicator progress;

        #endregion

        /// <summary>
        /// Cleared at the start of each restore and appended to by this class and by the restorers
        /// it is handed to, so after a call it holds that call's user-facing report.
        /// </summary>
        public IMessageBuilder Message { get; private set; }

        public RestoreService(
            IMessageBuilder messageBuilder,
            IFileSecurity fileSecurity,
            ISchemaValidator schemaValidator,
            IUnitOfWorkFactory unitOfWorkFactory,
            ILockingplanManager lockingplanManager,
            IUiServicesFacade uiServicesFacade,
            ILoggingManager loggingManager,
            ISerializerToolkit serializerToolkit,
            IXmlSerializerFactory serializerFactory,
            IComponentsFirmware componentsFirmware,
            IRestoreLogger restoreLogger,
            ICurrentUserManager userManager,
            IPreventExitService preventExitService,
            ILifetimeScope scope)
        {
            this.Message = messageBuilder;
            this.fileSecurity = fileSecurity;
            this.lockingplanManager = lockingplanManager;
            this.uiServicesFacade = uiServicesFacade;
            this.loggingManager = loggingManager;
            this.serializerToolkit = serializerToolkit;
            this.componentsFirmware = componentsFirmware;
            this.restoreLogger = restoreLogger;

            // Only these four dependencies are null-checked; the others, including the message
            // builder, are stored as given.
            if (unitOfWorkFactory == null)
            {
                throw new ArgumentNullException("unitOfWorkFactory");
            }

            if (serializerFactory == null)
            {
                throw new ArgumentNullException("serializerFactory");
            }

            if (userManager == null)
            {
                throw new ArgumentNullException("userManager");
            }

            if (schemaValidator == null)
            {
                throw new ArgumentNullException("schemaValidator");
            }

            this.serializerFactory = serializerFactory;
            this.schemaValidator = schemaValidator;
            this.unitOfWorkFactory = unitOfWorkFactory;
            this.userManager = userManager;
            this.preventExitService = preventExitService;
            this.scope = scope;
        }

        public IList<int> RestoreSqlDatabase(string fullSqlBackupFilePath, IProgressIndicator progressIndicator)
        {
            // Created outside the try so the catch block can still ask it for its temporary
            // restore directory.
            var sqlLocalRestore = new SqlLocalRestore();

            try
            {
                using (this.preventExitService.StartBlocking())
                {
                    this.progress = progressIndicator;
                    // Covers the whole 0 to 100 range and is only moved to 30 before and 70 after
                    // the local restore; DoLocalRestore itself is not given an indicator.
                    var partialProgress = new PartialProgressIndicator(this.progress, 0, 100, 100);

                    partialProgress.SetProgressPercent(30);

                    Message.Clear();                    
                    var restoredLockingplanIds = sqlLocalRestore.DoLocalRestore(fullSqlBackupFilePath, Message, this.restoreLogger);

                    partialProgress.SetProgressPercent(70);

                    var strStatistica = String.Format(RestoreStrings.RestoreStatistics, Path.GetFileName(fullSqlBackupFilePath));
                    Message.AppendLine(strStatistica);
                    this.restoreLogger.Info(strStatistica);

                    // The temporary restore directory is removed recursively once the restore
                    // succeeds; the catch block does the same on failure.
                    string seaRestoreBackupPath = sqlLocalRestore.GetSeaRestoreBackupPath();
                    if (Directory.Exists(seaRestoreBackupPath))
                    {
                        Directory.Delete(seaRestoreBackupPath, true);
                    }

                    // Marks that a restart is needed after the restore; the guard skips the setter
                    // when the flag is already on.
                    if (!userManager.IsRestoreRestart)
                    {
                        userManager.SetRestoreRestart();
                    }

                    return restoredLockingplanIds;
                }
            }
            catch (Exception ex)
            {
                // On any failure the temporary directory is cleaned up too, a failure note is
                // added to Message, and the exception is logged and rethrown unchanged so callers
                // still see it.
                string seaRestoreBackupPath = sqlLocalRestore.GetSeaRestoreBackupPath();
                if (Directory.Exists(seaRestoreBackupPath))
                {
                    Directory.Delete(seaRestoreBackupPath, true);
                }

                Message.AppendLine(CommonStrings.RestoreNotSuccessful);
                restoreLogger.Error(ex, $"function call RestoreSqlDatabase(IProgressIndicator {progressIndicator}, SqlLocalRestore {sqlLocalRestore})");
                
                throw;
            }
        }

        /// <summary>
        /// Returns null when the archive cannot be opened, fails validation, or the user declines
        /// the deletion prompt; otherwise returns the ids of the locking plans that were restored,
        /// which may be empty.
        /// </summary>
        public IList<int> RestoreFromBackup(string fileName, IProgressIndicator progressIndicator)
        {
            using (this.preventExitService.StartBlocking())
            {
                this.progress = progressIndicator;
                Message.Clear();
                this.restoreLogger.Info("Restore started");

                var restoreStatistic = new RestoreStatistic();
                IList<int> restoredLockingplanIds = null;

                IList<BackupData> dataFilesToExtract;
                try
                {
                    // Any exception while opening the archive ends the restore with a failed
                    // system log entry and null, before anything in the database is touched.
                    dataFilesToExtract = this.fileSecurity.OpenSeaDataArchive(fileName);
                }
                catch (Exception ex)
                {
                    this.restoreLogger.Error("Sea data file opening error {0}", ex);
                    Message.AppendLine(LockingplanImportString.OpeningSeaDataFileFailed);
                    this.loggingManager.CreateNewSystemLog(Data.Model.Logging.LogEvent.Restore, String.Format(SystemLogMessage.RestoreResult, SystemLogMessage.RestoreFailedResult), true);
                    return null;
                }

                // A backup must contain SystemDataFile.seaxml; an archive without it, such as an
                // export file, is rejected here.
                if (dataFilesToExtract.All(f => f.Name != "SystemDataFile.seaxml"))
                {
                    this.restoreLogger.Error("Sea data file opening error. (Export file cannot be restored. Only Backup file is supported.)");
                    Message.AppendLine(LockingplanImportString.OpeningSeaDataFileFailed);
                    this.loggingManager.CreateNewSystemLog(Data.Model.Logging.LogEvent.Restore, String.Format(SystemLogMessage.RestoreResult, SystemLogMessage.RestoreFailedResult), true);
                    return null;
                }

                Message.AppendLine(LockingplanImportString.OpeningSeaDataFileSucceed);
                // Every entry other than the people and system-data files is treated as one
                // locking plan.
                var lockingPlansData = dataFilesToExtract.Where(f => f.Name != "People.seaxml" && f.Name != "SystemDataFile.seaxml").ToList();

                // ValidationErrorsAndWarnings is read immediately after each file's IsValidFile
                // call, and ToList evaluates this eagerly, so each entry pairs a file with the
                // errors read right after validating that file.
                var lpValidations = lockingPlansData.Select(lp => new { IsValid = this.schemaValidator.IsValidFile(lp.Data, SchemaType.LockingPlan), LpName = lp.Name, ValidationErrors = this.schemaValidator.ValidationErrorsAndWarnings }).ToList();
                // Every invalid plan is logged with at most its first ten errors before the
                // restore stops, so one run reports all bad plan files.
                lpValidations.Where(vr => !vr.IsValid).ToList().ForEach(validationResult =>
                {
                    this.restoreLogger.Error("Locking plan xml({0}) is not valid.{1}{2}",
                        validationResult.LpName,
                        Environment.NewLine,
                        string.Join(Environment.NewLine, validationResult.ValidationErrors.Take(10)));
                });

                // All validation finishes before the user is asked and before anything is deleted,
                // so a bad archive ends with null and the database untouched.
                if (lpValidations.Any(vr => !vr.IsValid))
                {
                    Message.AppendLine(ImportStrings.NotValidXmlMessage);
                    
                    this.loggingManager.CreateNewSystemLog(Data.Model.Logging.LogEvent.Restore, String.Format(SystemLogMessage.RestoreResult, SystemLogMessage.RestoreFailedResult), true);
                    return null;
                }

                var peopleBackupData = dataFilesToExtract.FirstOrDefault(f => f.Name == "People.seaxml");
                if (peopleBackupData != null && !this.schemaValidator.IsValidFile(peopleBackupData.Data, SchemaType.People))
                {
                    Message.AppendLine(ImportStrings.NotValidXmlMessage);
                    this.restoreLogger.Error("Xml with people is not valid");
                    this.loggingManager.CreateNewSystemLog(Data.Model.Logging.LogEvent.Restore, String.Format(SystemLogMessage.RestoreResult, SystemLogMessage.RestoreFailedResult), true);
                    return null;
                }

                var settingsBackupData = dataFilesToExtract.FirstOrDefault(f => f.Name == "SystemDataFile.seaxml");
                if (settingsBackupData != null && !this.schemaValidator.IsValidFile(settingsBackupData.Data, SchemaType.SystemData))
                {
                    Message.AppendLine(ImportStrings.NotValidXmlMessage);
                    this.restoreLogger.Error("Xml with users is not valid");
                    this.loggingManager.CreateNewSystemLog(Data.Model.Logging.LogEvent.Restore, String.Format(SystemLogMessage.RestoreResult, SystemLogMessage.RestoreFailedResult), true);
                    return null;
                }

                // Only a Yes answer continues; any other answer skips deletion and restore, and
                // the method returns null with only the statistic text appended.
                if (this.uiServicesFacade.MessageBoxService.ShowMessage(RestoreStrings.ContinueWithDataDeletionText, RestoreStrings.ContinueWithDataDeletionCaption, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                {
                    var resultDictionary = new Dictionary<int, ImportStatisticStatus>();
                    restoredLockingplanIds = new List<int>();

                    using (IImportUnitOfWork importUnitOfWork = this.unitOfWorkFactory.CreateImportUnitOfWork())
                    {
                        // DataDeleter removes all existing data within this unit of work, which is
                        // disposed before any restore step runs.
                        DataDeleter dataDeleter = new DataDeleter(importUnitOfWork, this.lockingplanManager, this.preventExitService, scope);

                        this.restoreLogger.Info("Delete all data from DB");
                        dataDeleter.DoAllDataDeletion();
                        this.restoreLogger.Info("Data were deleted from DB");
                    }

                    var counter = 0;
                    // The locking plans share 60 percent of the progress by integer division; with
                    // 3 plans each gets 20 and the ranges passed are (5, 20), (25, 40) and (45,
                    // 60). With no plans the share is 0, which avoids dividing by zero.
                    var restoreTimePercent = lockingPlansData.Count > 0 ? 60 / lockingPlansData.Count : 0;
                    // One dictionary for the whole restore, passed to every locking-plan restore
                    // and then to the people restore, so entries added by one step are visible to
                    // the later ones.
                    var mediaRefCache = new Dictionary<int, int>();
                    foreach (var lpBackupData in lockingPlansData)
                    {
                        counter++;
                        var partialProgress = new PartialProgressIndicator(this.progress, 5 + restoreTimePercent*(counter - 1), restoreTimePercent*counter, 100);
                        // Exceptions inside a plan are caught in RestoreLockingPlanFromStream and
                        // come back as null, so one bad plan does not stop the others.
                        var newLockingPlanId = this.RestoreLockingPlanFromStream(lpBackupData.Data, lpBackupData.Attachments, mediaRefCache, partialProgress, restoreStatistic);

                        if (newLockingPlanId != null)
                        {
                            restoredLockingplanIds.Add(newLockingPlanId.Value);
                            // The same RestoreStatistic is passed to every step, so the status
                            // stored here is its IsSuccessful value as it stands after this plan.
                            resultDictionary.Add(newLockingPlanId.Value, restoreStatistic.IsSuccessful);
                        }
                        else
                        {
                            // A failed plan has no id, so it gets a unique negative key one below
                            // the smallest key, or -1 when no key is negative; for keys {12, -1}
                            // this gives -2, for {12} it gives -1.
                            resultDictionary.Add(Math.Min(resultDictionary.Keys.DefaultIfEmpty(0).Min(), 0) - 1, ImportStatisticStatus.Failed);
                        }

                        // The restart flag is set after each plan attempt, whether or not it
                        // returned an id.
                        if (!userManager.IsRestoreRestart)
                        {
                            userManager.SetRestoreRestart();
                        }
                    }

                    // People are restored after all locking plans, within the 65 to 80 progress
                    // range, with the same media dictionary.
                    if (peopleBackupData != null)
                    {
                        var partialProgress = new PartialProgressIndicator(this.progress, 65, 80, 100);
                        DoPeopleRestore(peopleBackupData, mediaRefCache, Message, restoreStatistic, partialProgress);

                        // The key is the smallest key minus one; for keys {12, 15} it is 11, and
                        // for an empty dictionary it is -1.
                        var newAttendeeId = resultDictionary.Keys.DefaultIfEmpty(0).Min() - 1;
                        resultDictionary.Add(newAttendeeId, restoreStatistic.IsSuccessful);
                    }

                    if (settingsBackupData != null)
                    {
                        var partialProgress = new PartialProgressIndicator(this.progress, 80, 95, 100);
                        // Settings are restored last, in the 80 to 95 range;
                        // RestoreSettingsFromStream rewinds the stream before loading it.
                        RestoreSettingsFromStream(settingsBackupData.Data, settingsBackupData.Attachments, partialProgress, restoreStatistic);
                        
                        var newSettingId = resultDictionary.Keys.DefaultIfEmpty(0).Min() - 1;
                        resultDictionary.Add(newSettingId, restoreStatistic.IsSuccessful);
                    }

                    // Restored plans are moved from Restore to Edit status only if every id is
                    // found and still in Restore status.
                    this.SetLockingPlansStatus(restoredLockingplanIds.ToArray(), Data.Model.LockingPlans.LockingPlanStatus.Edit, Data.Model.LockingPlans.LockingPlanStatus.Restore);

                    string logMessage;
                    // Failed takes precedence over SuccessWithDataErrors. Any status other than Success, Failed
                    // or SuccessWithDataErrors falls through to a failed result.
                    if (resultDictionary.Any(v => v.Value == ImportStatisticStatus.Failed))
                    {
                        logMessage = SystemLogMessage.RestoreFailedResult;
                    }
                    else if (resultDictionary.Any(v => v.Value == ImportStatisticStatus.SuccessWithDataErrors))
                    {
                        logMessage = SystemLogMessage.RestoreSuccessWithDataErrors;
                    }
                    else if (resultDictionary.All(v => v.Value == ImportStatisticStatus.Success))
                    {
                        logMessage = SystemLogMessage.RestoreSuccessResult;
                    }
                    else
                    {
                        logMessage = SystemLogMessage.RestoreFailedResult;
                    }

                    this.loggingManager.CreateNewSystemLog(Data.Model.Logging.LogEvent.Restore, String.Format(SystemLogMessage.RestoreResult, logMessage), true);
                }

                // The statistic text is appended and logged on every path that reaches here,
                // including a declined prompt.
                Message.AppendLine(restoreStatistic.GetStatisticString());

                this.restoreLogger.Info(restoreStatistic.GetStatisticString());
                return restoredLockingplanIds;
            }
        }

        /// <summary>
        /// Does nothing for a null stream; otherwise loads the whole XML into an XElement and hands
        /// it, its attachments and the shared statistic to a new SettingsRestorer.
        /// </summary>
        private void RestoreSettingsFromStream(Stream data, Dictionary<string, MemoryStream> attachments, IProgressIndicator progressIndicator, RestoreStatistic restoreStatistics)
        {
            if (data == null)
            {
                return;
            }

            data.Position = 0; // is necessary for opening xlm file
            XElement settingData = XElement.Load(data);
            var systemSettingRestorer = new SettingsRestorer(this.serializerToolkit);
            systemSettingRestorer.RestoreSettingsFromXElement(settingData, attachments, this.restoreLogger, Message, restoreStatistics, progressIndicator);
        }

        /// <summary>
        /// Wraps DoLockingPlanRestore so any exception is logged and turned into a null id instead
        /// of reaching RestoreFromBackup.
        /// </summary>
        private int? RestoreLockingPlanFromStream(Stream data, Dictionary<string, MemoryStream> attachments, Dictionary<int, int> mediaRefCache, IProgressIndicator progressIndicator, RestoreStatistic restoreStatistic)
        {
            int? lockingplanId = null;
            try
            {
                lockingplanId = this.DoLockingPlanRestore(data, attachments, mediaRefCache, Message, restoreStatistic, progressIndicator);
            }
            catch (Exception ex)
            {
                this.restoreLogger.Error(ex, "Import locking plan error.");
            }

            return lockingplanId;
        }

        /// <summary>
        /// Loads the plan XML from the stream's current position and delegates to a new
        /// LockingPlanRestorer; a null stream adds a note to the message and yields null.
        /// </summary>
        private int? DoLockingPlanRestore(Stream fileStream, Dictionary<string, MemoryStream> attachments, Dictionary<int, int> mediaRefCache, IMessageBuilder message, RestoreStatistic restoreStatistic, IProgressIndicator progressIndicator)
        {
            if (fileStream == null)
            {
                message.AppendLine(@"nothing to restore");
                return null;
            }

            XElement lockingplanToImport = XElement.Load(fileStream);
            var lockingplanRestorer = new LockingPlanRestorer(this.serializerToolkit, this.componentsFirmware, this.serializerFactory, this.unitOfWorkFactory);
            return lockingplanRestorer.RestoreLockingPlanFromXElement(lockingplanToImport, attachments, mediaRefCache, this.restoreLogger, message, restoreStatistic, progressIndicator);
        }

        /// <summary>
        /// With data, loads the people XML and hands it with its attachments and the shared media
        /// dictionary to a new PeopleRestorer; without data, it only reports that there are no
        /// people to restore.
        /// </summary>
        private void DoPeopleRestore(BackupData backupData, Dictionary<int, int> mediaRefCache, IMessageBuilder reportMessage, RestoreStatistic restoreStatistic, IProgressIndicator progressIndicator)
        {
            if (backupData != null)
            {
                XElement peopleToImport = XElement.Load(backupData.Data);
                var peopleRestorer = new PeopleRestorer(this.serializerToolkit);
                peopleRestorer.RestorePeopleFromXElement(peopleToImport, backupData.Attachments, mediaRefCache, reportMessage, this.restoreLogger, restoreStatistic, progressIndicator);
            }
            else
            {
                reportMessage.AppendLine("No people to restore");
                this.restoreLogger.Info("No people to restore");
            }
        }

        /// <summary>
        /// Set the status value.
        /// </summary>
        /// <param name="lockingPlanIds">The array of lockingplan id's.</param>
        /// <param name="newStatus">The new status.</param>
        /// <param name="requiredCurrentStatus">The required current status.</param>
        private void SetLockingPlansStatus(int[] lockingPlanIds, int newStatus, int requiredCurrentStatus)
        {
            try
            {
                // Leaving by an early return disposes the TransactionScope without Complete, so
                // nothing is committed on those paths.
                using (var scope = new TransactionScope())
                {
                    using (var uow = this.unitOfWorkFactory.CreateImportUnitOfWork())
                    {
                        LockingPlanState[] states = uow.Context.LockingPlanStates.Where(s => lockingPlanIds.Contains(s.Id)).ToArray();

                        // An id that is not found, or a duplicated id in the array, makes the
                        // counts differ and leaves every status unchanged.
                        if (states.Length != lockingPlanIds.Length)
                        {
                            return;
                        }

                        // All or nothing: one plan in another status blocks the update for every
                        // plan. An empty id array passes both checks and saves nothing.
                        if (states.Any(lockingPlanState => lockingPlanState.Status != requiredCurrentStatus))
                        {
                            return;
                        }

                        foreach (LockingPlanState state in states)
                        {
                            state.Status = newStatus;
                        }

                        uow.SaveChanges();
                    }

                    scope.Complete();
                }
            }
            catch(Exception ex)
            {
                // Errors are reported in Message and the log but not rethrown, so a status failure
                // does not fail the surrounding restore.
                this.Message.AppendLine(CommonStrings.LockingPlanStatusErrorValueNotSet);
                this.restoreLogger.Error(string.Format(CommonStrings.LockingPlanStatusErrorValueNotSetLog, newStatus, ex));
            }
        }
    }
}
