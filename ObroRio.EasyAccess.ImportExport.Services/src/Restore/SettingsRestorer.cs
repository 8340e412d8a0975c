/*
 * Restores a backup's settings data from an XML element into the database, one entity kind per
 * section: users first, then toolbar layouts, per-user application settings, application settings,
 * grid layouts, settings notifications, log and error-log entries, report templates with their
 * logo attachments, and licenses. Each section opens its own unit of work and reads the matching
 * child elements through the serializer toolkit. It saves each entity separately, so a failing
 * element is logged, reported, detached and counted without stopping the rest. The users section
 * fills the shared import stack with each saved user, keyed by its backup id. The later user-owned
 * sections use that map to swap old user ids for new ones, so the users section must run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.WindowsRegistry;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Restore;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.Licensing;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Logging;
using ObroRio.EasyAccess.Data.Model.Reports;
using ObroRio.EasyAccess.Data.Model.Security;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using ObroRio.EasyAccess.ImportExport.Common.Facades;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Services.Restore
{
    /// <summary>
    /// The logger, report, statistic and progress fields are assigned at the start of
    /// RestoreSettingsFromXElement and read by every section method. They are null on a fresh
    /// instance until that call.
    /// </summary>
    public class SettingsRestorer
    {
        /// <summary>
        /// Supplies one serializer per entity kind. Each section uses its serializer's ElementName
        /// to pick child elements and ReadEntity to build the entity from one element.
        /// </summary>
        private readonly ISerializerToolkit serializerToolkit;
        private IProgressIndicator progress;
        /// <summary>
        /// Used without a null check at the start and end of every section, so a restore needs a
        /// non-null logger.
        /// </summary>
        private IRestoreLogger restoreLogger;
        /// <summary>
        /// May be null: AppendMessage writes through a null-conditional call, so report text is
        /// dropped when no builder is given.
        /// </summary>
        private IMessageBuilder report;
        /// <summary>
        /// Used without a null check after every section and when the final status is set, so a
        /// restore needs a non-null statistic.
        /// </summary>
        private IRestoreStatistic statistic;
        /// <summary>
        /// Maps ids read from the backup to the entities created in this run. It is created with
        /// the instance and not cleared anywhere in this class, so a reused restorer keeps the
        /// mappings of earlier runs. Users are registered after they are saved; report templates
        /// and their parts are registered before saving.
        /// </summary>
        private readonly ImportStack<IEntity<int>> importStack = new ImportStack<IEntity<int>>();

        #region Constructors

        /// <summary>
        /// Only the toolkit is fixed per instance; the logger, report, statistic and progress
        /// arrive with each restore call.
        /// </summary>
        public SettingsRestorer(ISerializerToolkit serializerToolkit)
        {
            this.serializerToolkit = serializerToolkit;
        }

        #endregion Constructors

        #region Helper methods

        private void AppendMessage(string message)
        {
            // The null-conditional call means a missing builder skips the message instead of
            // throwing.
            report?.AppendLine(message);
        }

        #endregion Helper methods

        #region Logic methods

        /// <summary>
        /// Stores the per-run collaborators, runs every section in a fixed order and then sets the
        /// overall status. The order matters: ProcessUsers fills importStack, and the toolbar, user
        /// application settings, grid layout and settings notification sections read it to remap
        /// UserId. Run before it, those sections would have no user mappings to look up.
        /// </summary>
        public void RestoreSettingsFromXElement(XElement element, Dictionary<string, MemoryStream> attachments, IRestoreLogger logger, IMessageBuilder reportMessage,
            IRestoreStatistic restoreStatistic, IProgressIndicator progressIndicator)
        {
            restoreLogger = logger;
            report = reportMessage;
            statistic = restoreStatistic;
            progress = progressIndicator;

            // Progress goes 0, 10, 20, 35, 45, 55, 65, 75, 90, 95, 100 out of 100, and each value
            // is reported once the section before it has returned. The user application settings
            // section (20 to 35) and the template section (75 to 90) each span 15 points.
            ReportProgress(0, 100);
            ProcessUsers(element);
            ReportProgress(10, 100);
            ProcessQuickAccessToolbar(element);
            ReportProgress(20, 100);
            ProcessUserApplicationSettings(element);
            ReportProgress(35, 100);
            ProcessApplicationSettings(element);
            ReportProgress(45, 100);
            ProcessGridLayouts(element);
            ReportProgress(55, 100);
            ProcessSettingsNotification(element);
            ReportProgress(65, 100);
            ProcessLogs(element);
            ReportProgress(75, 100);
            ProcessTemplates(element, attachments);
            ReportProgress(90, 100);
            ProcessLicense(element);
            ReportProgress(95, 100);
            ReportProgress(100, 100);
            // This line only chooses between Success and SuccessWithDataErrors, using the
            // statistic's ContainsNotRestoredData flag. Per-element exceptions are caught inside
            // the sections, while an exception thrown outside those catches leaves this line
            // unreached and the status unset.
            statistic.IsSuccessful = statistic.ContainsNotRestoredData ? ImportStatisticStatus.SuccessWithDataErrors : ImportStatisticStatus.Success;
        }

        /// <summary>
        /// Licenses are read and added as they are, with no id remapping. Each one is saved on its
        /// own, so one failed license leaves the others in place.
        /// </summary>
        private void ProcessLicense(XElement element)
        {
            int restored = 0;
            int notRestored = 0;
            restoreLogger.Info("Licenses restore started");
            // Each section opens its own unit of work with the same name argument and disposes it
            // when the section ends.
            using (IUnitOfWork unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                // Elements yields only direct children with the serializer's element name. With no
                // such children the loop does nothing, both counters stay 0, and the success
                // message is still appended.
                foreach (XElement licenseElement in element.Elements(serializerToolkit.LicensingSerializer.ElementName))
                {
                    License license = null;
                    try
                    {
                        license = serializerToolkit.LicensingSerializer.ReadEntity(licenseElement);
                        unitOfWork.SetEntityState(license, EntityState.Added);
                        // Saving per element means a failure surfaces here for this element only;
                        // earlier elements have already been saved.
                        unitOfWork.SaveChanges();
                        restored++;
                    }
                    catch (Exception exception)
                    {
                        // license is still null when ReadEntity itself threw, so nothing was
                        // attached and nothing needs detaching. Otherwise, detaching it stops the
                        // next SaveChanges in this unit of work from trying the failed entity
                        // again.
                        if (license != null)
                            unitOfWork.SetEntityState(license, EntityState.Detached);
                        notRestored++;
                        // The log line appends the exception message to the localized text, while
                        // the report message on the next line carries only the table name.
                        restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.License, exception.Message));
                        AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.License));
                    }
                }
            }
            SetStatisticsForEntityRestored("License", restored);
            SetStatisticsForEntityNotRestored("License", notRestored);
            // The success message and the closing log line are written after the loop whatever the
            // counters hold. Failures appear separately in the report and in the not-restored
            // count.
            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.License));
            restoreLogger.Info("Licenses successfully restored");
        }

        /// <summary>
        /// Application settings carry no user id remapping here, so, like licenses, they are saved
        /// without consulting importStack.
        /// </summary>
        private void ProcessApplicationSettings(XElement element)
        {
            int restored = 0;
            int notRestored = 0;
            restoreLogger.Info("Backup Notification restore started");
            using (IUnitOfWork unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                foreach (XElement settingsElement in element.Elements(serializerToolkit.ApplicationSettingsSerializer.ElementName))
                {
                    ApplicationSettings applicationSetting = null;
                    try
                    {
                        applicationSetting = serializerToolkit.ApplicationSettingsSerializer.ReadEntity(settingsElement);
                        unitOfWork.SetEntityState(applicationSetting, EntityState.Added);
                        unitOfWork.SaveChanges();
                        restored++;
                    }
                    catch (Exception exception)
                    {
                        if (applicationSetting != null)
                            unitOfWork.SetEntityState(applicationSetting, EntityState.Detached);
                        notRestored++;
                        restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.ApplicationSetting, exception.Message));
                        AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.ApplicationSetting));
                    }
                }
            }
            SetStatisticsForEntityRestored("ApplicationSetting", restored);
            SetStatisticsForEntityNotRestored("ApplicationSetting", notRestored);
            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.ApplicationSetting));
            restoreLogger.Info("Backup Notification successfully restored");
        }

        private void ProcessSettingsNotification(XElement element)
        {
            int restored = 0;
            int notRestored = 0;
            restoreLogger.Info("Settings Notification restore started");
            using (IUnitOfWork unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                foreach (XElement settingsElement in element.Elements(serializerToolkit.SettingsNotificationSerializer.ElementName))
                {
                    SettingsNotification settingsNotification = null;
                    try
                    {
                        settingsNotification = serializerToolkit.SettingsNotificationSerializer.ReadEntity(settingsElement);
                        int oldUserId = settingsNotification.UserId;
                        // The UserId read from the backup is an old id. GetEntityByTypeAndImportId
                        // looks up the User that ProcessUsers registered under it, and that user's
                        // current Id replaces the old one. For example, backup UserId 7 whose user
                        // was saved as Id 42 gives a notification saved with UserId 42. If the
                        // lookup returns null, reading .Entity throws NullReferenceException and
                        // the catch counts the element as not restored.
                        settingsNotification.UserId = importStack.GetEntityByTypeAndImportId(typeof(User), oldUserId).Entity.Id;
                        unitOfWork.SetEntityState(settingsNotification, EntityState.Added);
                        unitOfWork.SaveChanges();
                        restored++;
                    }
                    catch (Exception exception)
                    {
                        if (settingsNotification != null)
                            unitOfWork.SetEntityState(settingsNotification, EntityState.Detached);
                        notRestored++;
                        restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.SettingsNotification, exception.Message));
                        AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.SettingsNotification));
                    }
                }
            }
            SetStatisticsForEntityRestored("SettingsNotification", restored);
            SetStatisticsForEntityNotRestored("SettingsNotification", notRestored);
            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.SettingsNotification));
            restoreLogger.Info("Settings Notification successfully restored");
        }

        private void ProcessGridLayouts(XElement element)
        {
            int restored = 0;
            int notRestored = 0;
            restoreLogger.Info("Grid Layout restore started");
            using (IUnitOfWork unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                foreach (XElement gridLayoutElement in element.Elements(serializerToolkit.GridLayoutSerializer.ElementName))
                {
                    GridLayout gridLayout = null;
                    try
                    {
                        gridLayout = serializerToolkit.GridLayoutSerializer.ReadEntity(gridLayoutElement);
                        int oldUserId = gridLayout.UserId;
                        // Same remapping as for settings notifications: a layout is never saved
                        // with its old user id. Whatever the lookup throws, or a null result,
                        // lands in the catch below.
                        gridLayout.UserId = importStack.GetEntityByTypeAndImportId(typeof(User), oldUserId).Entity.Id;
                        unitOfWork.SetEntityState(gridLayout, EntityState.Added);
                        unitOfWork.SaveChanges();
                        restored++;
                    }
                    catch (Exception exception)
                    {
                        if (gridLayout != null)
                            unitOfWork.SetEntityState(gridLayout, EntityState.Detached);
                        notRestored++;
                        restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.GridLayout, exception.Message));
                        AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.GridLayout));
                    }
                }
            }
            SetStatisticsForEntityRestored("GridLayout", restored);
            SetStatisticsForEntityNotRestored("GridLayout", notRestored);
            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.GridLayout));
            restoreLogger.Info("Grid Layout successfully restored");
        }

        private void ProcessUserApplicationSettings(XElement element)
        {
            int restored = 0;
            int notRestored = 0;
            restoreLogger.Info("User Application Settings restore started");
            using (IUnitOfWork unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                foreach (XElement userApplicationSettingsElement in element.Elements(serializerToolkit.UserApplicationSettingsSerializer.ElementName))
                {
                    UserApplicationSettings userApplicationSettings = null;
                    try
                    {
                        // Per-user settings are remapped to the new user id like the layouts. Each
                        // successfully saved row also writes its culture to the registry.
                        userApplicationSettings = serializerToolkit.UserApplicationSettingsSerializer.ReadEntity(userApplicationSettingsElement);
                        int oldUserId = userApplicationSettings.UserId;
                        userApplicationSettings.UserId = importStack.GetEntityByTypeAndImportId(typeof(User), oldUserId).Entity.Id;
                        unitOfWork.SetEntityState(userApplicationSettings, EntityState.Added);
                        unitOfWork.SaveChanges();
                        // Runs only after the row is saved, once per saved row in document order.
                        // If the registry write throws, the row stays saved in the database, but
                        // the catch detaches it, counts it as not restored, and restored is not
                        // incremented for it.
                        RestoreLanguageRegistryKey(userApplicationSettings.CultureId);
                        restored++;
                    }
                    catch (Exception exception)
                    {
                        if (userApplicationSettings != null)
                            unitOfWork.SetEntityState(userApplicationSettings, EntityState.Detached);
                        notRestored++;
                        restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.UserApplicationSetting, exception.Message));
                        AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.UserApplicationSetting));
                    }
                }
            }
            SetStatisticsForEntityRestored("UserApplicationSettings", restored);
            SetStatisticsForEntityNotRestored("UserApplicationSettings", notRestored);
            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.UserApplicationSetting));
            restoreLogger.Info("User Application Settings successfully restored");
        }

        private void RestoreLanguageRegistryKey(int cultureId)
        {
            // Creates a fresh LanguageSettings on each call and hands it the culture id from the
            // restored settings row.
            LanguageSettings settings = new LanguageSettings();
            settings.SaveLanguageToRegistry(cultureId);
        }

        private void ProcessTemplates(XElement element, Dictionary<string, MemoryStream> attachments)
        {
            int restored = 0;
            int notRestored = 0;
            restoreLogger.Info("Report Template restore started");
            using (IUnitOfWork unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                foreach (XElement templateElement in element.Elements(serializerToolkit.ReportTemplateSerializer.ElementName))
                {
                    ReportTemplate reportTemplate = null;
                    try
                    {
                        // A template arrives with its text parts and an optional picture element
                        // that names an entry in the attachments dictionary.
                        reportTemplate = serializerToolkit.ReportTemplateSerializer.ReadEntity(templateElement);
                        int oldId = reportTemplate.Id;
                        // The template is registered under the Id read from the backup before it
                        // is saved, unlike users, which are registered only after a successful
                        // save.
                        importStack.AddEntity(oldId, reportTemplate);

                        // If Parts is null, this foreach throws NullReferenceException and the
                        // template goes to the catch, which guards that case with an empty
                        // sequence. Each part is marked Added and registered under its backup Id,
                        // and all of them go to the database with the single SaveChanges below.
                        foreach (ReportTemplateText reportTemplatePart in reportTemplate.Parts)
                        {
                            importStack.AddEntity(reportTemplatePart.Id, reportTemplatePart);
                            unitOfWork.SetEntityState(reportTemplatePart, EntityState.Added);
                        }
                        // When the picture element is absent, the template keeps whatever Logo
                        // ReadEntity gave it. When it is present, its value is used as the
                        // attachment key.
                        XElement picturePath = templateElement.Element(serializerToolkit.ReportTemplateSerializer.XPicturePath);
                        if (picturePath != null)
                        {
                            reportTemplate.Logo = new ReportTemplatePhoto();
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                // FirstOrDefault over the dictionary yields a default pair with a
                                // null Value when no key matches, so the null-conditional call
                                // skips the copy and SetFullImage receives an empty stream. CopyTo
                                // reads from the attachment stream's current position. If
                                // attachments is null, this line throws ArgumentNullException,
                                // which the catch counts, but only for templates that have a
                                // picture element.
                                attachments.FirstOrDefault(k => k.Key == picturePath.Value).Value?.CopyTo(memoryStream);
                                ImageHelper.SetFullImage(memoryStream, reportTemplate.Logo);
                            }
                        }
                        // The template is marked Added last, after its parts and logo are set, and
                        // one SaveChanges then stores the template with its parts.
                        unitOfWork.SetEntityState(reportTemplate, EntityState.Added);
                        unitOfWork.SaveChanges();
                        restored++;
                    }
                    catch (Exception exception)
                    {
                        // The template, its logo and the parts marked Added above are detached
                        // here, so they are not retried by the next SaveChanges of this unit of work.
                        if (reportTemplate != null)
                        {
                            // Parts may be null here, because the failure can come from the first
                            // foreach, hence the empty fallback.
                            foreach (ReportTemplateText reportTemplatePart in reportTemplate.Parts ?? Enumerable.Empty<ReportTemplateText>())
                                unitOfWork.SetEntityState(reportTemplatePart, EntityState.Detached);
                            if (reportTemplate.Logo != null)
                                unitOfWork.SetEntityState(reportTemplate.Logo, EntityState.Detached);
                            unitOfWork.SetEntityState(reportTemplate, EntityState.Detached);
                        }
                        notRestored++;
                        restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.ReportTemplate, exception.Message));
                        AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.ReportTemplate));
                    }
                }
            }
            SetStatisticsForEntityRestored("ReportTemplate", restored);
            SetStatisticsForEntityNotRestored("ReportTemplate", notRestored);
            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.ReportTemplate));
            restoreLogger.Info("Report Template successfully restored");
        }

        private void ProcessLogs(XElement element)
        {
            int restored = 0;
            int notRestored = 0;
            // Runs two independent passes, each with its own unit of work and its own pair of
            // counters: log entries first, then error logs. A failure in one pass does not change
            // the other pass's counts.
            int errorLogRestored = 0;
            int errorLogNotRestored = 0;
            restoreLogger.Info("Logs restore started");

            using (IUnitOfWork unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                foreach (XElement logElement in element.Elements(serializerToolkit.LogEntrySerializer.ElementName))
                {
                    LogEntry logEntry = null;
                    try
                    {
                        logEntry = serializerToolkit.LogEntrySerializer.ReadEntity(logElement);
                        unitOfWork.SetEntityState(logEntry, EntityState.Added);
                        unitOfWork.SaveChanges();
                        restored++;
                    }
                    catch (Exception exception)
                    {
                        if (logEntry != null)
                            unitOfWork.SetEntityState(logEntry, EntityState.Detached);
                        notRestored++;
                        restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.LogEntry, exception.Message));
                        AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.LogEntry));
                    }
                }
            }
            // The log entry totals are recorded under "LogEntry" before the error log pass starts.
            SetStatisticsForEntityRestored("LogEntry", restored);
            SetStatisticsForEntityNotRestored("LogEntry", notRestored);
            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.LogEntry));
            restoreLogger.Info("Log Entry successfully restored");

            using (IUnitOfWork unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                // The error log pass follows the same per-element save, detach and count pattern,
                // and its results are recorded under "ErrorLog".
                foreach (XElement restoreErrorLogElement in element.Elements(serializerToolkit.ErrorLogSerializer.ElementName))
                {
                    ErrorLog logEntry = null;
                    try
                    {
                        logEntry = serializerToolkit.ErrorLogSerializer.ReadEntity(restoreErrorLogElement);
                        unitOfWork.SetEntityState(logEntry, EntityState.Added);
                        unitOfWork.SaveChanges();
                        errorLogRestored++;
                    }
                    catch (Exception exception)
                    {
                        if (logEntry != null)
                            unitOfWork.SetEntityState(logEntry, EntityState.Detached);
                        errorLogNotRestored++;
                        restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.ErrorLog, exception.Message));
                        AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.ErrorLog));
                    }
                }
            }
            SetStatisticsForEntityRestored("ErrorLog", errorLogRestored);
            SetStatisticsForEntityNotRestored("ErrorLog", errorLogNotRestored);
            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.ErrorLog));
            restoreLogger.Info("Error Log successfully restored");
        }

        private void ProcessQuickAccessToolbar(XElement element)
        {
            int restored = 0;
            int notRestored = 0;
            restoreLogger.Info("Quick Access Toolbar Layout restore started");
            using (IUnitOfWork unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                foreach (XElement quickAccessElement in element.Elements(serializerToolkit.QuickAccessToolbarLayoutSerializer.ElementName))
                {
                    QuickAccessToolbarLayout quickAccessToolbarLayout = null;
                    try
                    {
                        quickAccessToolbarLayout = serializerToolkit.QuickAccessToolbarLayoutSerializer.ReadEntity(quickAccessElement);
                        int oldUserId = quickAccessToolbarLayout.UserId;
                        // Same user id remapping as for grid layouts, so toolbar layouts depend on
                        // ProcessUsers having run earlier in the same instance.
                        quickAccessToolbarLayout.UserId = importStack.GetEntityByTypeAndImportId(typeof(User), oldUserId).Entity.Id;
                        unitOfWork.SetEntityState(quickAccessToolbarLayout, EntityState.Added);
                        unitOfWork.SaveChanges();
                        restored++;
                    }
                    catch (Exception exception)
                    {
                        if (quickAccessToolbarLayout != null)
                            unitOfWork.SetEntityState(quickAccessToolbarLayout, EntityState.Detached);
                        notRestored++;
                        restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.QuickAccessToolbarLayout, exception.Message));
                        AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.QuickAccessToolbarLayout));
                    }
                }
            }

            SetStatisticsForEntityRestored("QuickAccessToolbarLayout", restored);
            SetStatisticsForEntityNotRestored("QuickAccessToolbarLayout", notRestored);
            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.QuickAccessToolbarLayout));
            restoreLogger.Info("Quick Access Toolbar Layout successfully restored");
        }

        private void ProcessUsers(XElement element)
        {
            int restored = 0;
            int notRestored = 0;
            // Creates the users and records the backup-id-to-user mapping that the later
            // user-owned sections rely on.
            restoreLogger.Info("Users restore started");
            using (IUnitOfWork unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                foreach (XElement userElement in element.Elements(serializerToolkit.UserSerializer.ElementName))
                {
                    User newPerson = null;
                    try
                    {
                        newPerson = serializerToolkit.UserSerializer.ReadEntity(userElement);
                        // The backup's own id for the user is read separately, because later
                        // sections remap by the id stored in the XML, not by any id on the new
                        // entity.
                        int oldId = serializerToolkit.UserSerializer.ReadImportId(userElement);

                        unitOfWork.SetEntityState(newPerson, EntityState.Added);
                        unitOfWork.SaveChanges();
                        restored++;

                        // Registered only after SaveChanges succeeded, so a user whose save failed
                        // is never added to the stack.
                        importStack.AddEntity(oldId, newPerson);

                        // Runs in the same unit of work after the user is saved and registered. If
                        // it throws, the catch detaches the user and adds one to notRestored,
                        // although the user row is already saved, counted in restored and left in
                        // importStack.
                        AssignLockingPlanToUser(userElement, newPerson, unitOfWork);
                    }
                    catch (Exception exception)
                    {
                        if (newPerson != null)
                            unitOfWork.SetEntityState(newPerson, EntityState.Detached);
                        notRestored++;
                        restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.User, exception.Message));
                        AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.User));
                    }
                }
            }
            SetStatisticsForEntityRestored("User", restored);
            SetStatisticsForEntityNotRestored("User", notRestored);
            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.User));
            restoreLogger.Info("Users successfully restored");
        }

        /// <summary>
        /// Replaces the user's unblocked locking plans with those named in the backup that already
        /// exist in the database, matched by LockingplanNumber. Numbers with no matching plan are
        /// skipped without error. For example, numbers "A" and "B" where only "A" exists leave the
        /// collection holding one plan.
        /// </summary>
        private void AssignLockingPlanToUser(XElement userElement, User newPerson, IUnitOfWork unitOfWork)
        {
            XElement lockingPlanElement = userElement.Element(serializerToolkit.UserSerializer.UnblockedLockingPlansName);
            // With no element, the user keeps whatever ReadEntity set, and no second save is made.
            if (lockingPlanElement == null)
                return;
            // A new empty collection replaces any plans ReadEntity may have put on the user before
            // it is filled from the element.
            newPerson.UnblockedLockingPlans = new Collection<Lockingplan>();
            foreach (XElement userLockingPlanElement in lockingPlanElement.Elements(serializerToolkit.UserSerializer.LockingPlanIdName))
            {
                if (userLockingPlanElement==null)
                continue;
                string lockingPlanNumber = userLockingPlanElement.Value;
                // Looked up through the unit of work's context by number; FirstOrDefault returns
                // null for an unknown number, so that number is skipped.
                Lockingplan lockingPlan = unitOfWork.Context.Lockingplans.FirstOrDefault(m => m.LockingplanNumber == lockingPlanNumber);
                if (lockingPlan != null)
                    newPerson.UnblockedLockingPlans.Add(lockingPlan);
            }
            // The user is marked Modified and saved a second time, now with the filled collection.
            // A failure here reaches the caller's catch.
            unitOfWork.SetEntityState(newPerson, EntityState.Modified);
            unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Helper method which invokes SetProgress method of IProgressIndicator
        /// </summary>
        private void ReportProgress(int done, int total)
        {
            // With no indicator passed, the null-conditional call makes progress reporting a
            // no-op.
            progress?.SetProgress(done, total);
        }

        /// <summary>
        /// Helper methods which invokes SetRestoredCount method from Statistics
        /// </summary>
        private void SetStatisticsForEntityRestored(string entityName, int counter)
        {
            // Called once per entity name at the end of each section, with that section's final
            // totals and a fixed name string such as "User" or "ErrorLog".
            statistic.SetRestoredCount(entityName, counter);
        }

        /// <summary>
        /// Helper methods which invokes SetNotRestoredCount method from Statistics
        /// </summary>
        private void SetStatisticsForEntityNotRestored(string entityName, int counter)
        {
            // Receives zero when every element of the section was saved, and the number of caught
            // failures otherwise.
            statistic.SetNotRestoredCount(entityName, counter);
        }

        #endregion Logic methods
    }
}
