/*
 * Records log entries, error logs and log events through repositories and a shared unit of work.
 * The CreateNewSystemLog and CreateNewManagementLog overloads build an entry, stamp it with the
 * current user's login and the local time, and register it through InsertOrUpdateLogEntry. They
 * call SaveChanges only when save is true, so otherwise a later SaveChanges call is needed to
 * store the entry. The bulk delete methods queue one delete per id and then commit them together.
 * Log event ids and names are cached per instance after the first lookup.
 */
using System.Collections.Generic;
using System.Linq;

using ObroRio.EasyAccess.Common.Services.Manipulators;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Logging;
using ObroRio.EasyAccess.Data.Model.Logging;

namespace ObroRio.EasyAccess.Common.Services
{
    public class LoggingManager : ILoggingManager
    {
        private readonly IErrorLogRepository errorLogRepository;

        private readonly ICurrentUserManager userManager;

        private readonly ILogEntryRepository logEntryRepository;

        private readonly ILogEventRepository logEventRepository;

        private readonly IUnitOfWork unitOfWork;

        /// <summary>
        /// Filled on the first GetLogEventsIDandName call and reused afterwards; null means not
        /// loaded yet or cleared by a refresh.
        /// </summary>
        private IDictionary<int, string> preLoadedLogEvents;

        public LoggingManager(
            IErrorLogRepository errorLogRepository,
            ICurrentUserManager userManager,
            ILogEntryRepository logEntryRepository,
            ILogEventRepository logEventRepository,
            IUnitOfWork unitOfWork
        )
        {
            this.errorLogRepository = errorLogRepository;
            this.userManager = userManager;
            this.logEntryRepository = logEntryRepository;
            this.logEventRepository = logEventRepository;
            this.unitOfWork = unitOfWork;

            this.ErrorLogManipulator = new ErrorLogManipulator(this);
            this.LogEntryManipulator = new LogEntryManipulator(this);
        }

        public IEntityManipulator<ErrorLog, int> ErrorLogManipulator { get; private set; }

        public IEntityManipulator<LogEntry, int> LogEntryManipulator { get; private set; }

        public void RevertChanges(object untypedentity)
        {
            errorLogRepository.RevertChanges(untypedentity);
        }

        public IEnumerable<ErrorLog> GetAllErrorLogFullDetails()
        {
            return errorLogRepository.All;
        }

        public ErrorLog CreateNewErrorLog()
        {
            return errorLogRepository.CreateNew();
        }

        public LogEntry CreateNewLogEntry()
        {
            return logEntryRepository.CreateNew();
        }

        public LogEntry CreateNewSystemLog(int eventId, string content)
        {
            // Save defaults to false, so the entry is only registered and not committed.
            return CreateNewSystemLog(eventId, content, false);
        }

        public LogEntry CreateNewSystemLog(int eventId, string content, bool save)
        {
            LogEntry logEntry = logEntryRepository.CreateNew();
            logEntry.Username = userManager.GetCurrentUserLogin();
            logEntry.Content = content;
            // System entries use log type 1, so GetAllLogEntryFullDetails(1) returns them;
            // management entries use 2.
            logEntry.LogTypeId = 1;
            logEntry.EventId = eventId;
            logEntry.TimeStamp = System.DateTime.Now;

            InsertOrUpdateLogEntry(logEntry);

            // When save is false nothing is committed here, and storing the entry depends on a
            // later SaveChanges call.
            if (save)
            {
                unitOfWork.SaveChanges();
            }

            return logEntry;
        }

        public LogEntry CreateNewManagementLog(string content)
        {
            return CreateNewManagementLog(content, false);
        }

        public LogEntry CreateNewManagementLog(string content, bool save)
        {
            LogEntry logEntry = logEntryRepository.CreateNew();
            logEntry.Username = userManager.GetCurrentUserLogin();
            logEntry.Content = content;
            // Management entries use log type 2 and, unlike system entries, get no EventId
            // assigned here.
            logEntry.LogTypeId = 2;
            logEntry.TimeStamp = System.DateTime.Now;

            InsertOrUpdateLogEntry(logEntry);

            if (save)
            {
                unitOfWork.SaveChanges();
            }

            return logEntry;
        }

        public void InsertOrUpdateLogEntry(LogEntry logEntry)
        {
            logEntryRepository.InsertOrUpdate(logEntry);
        }

        public IEnumerable<LogEntry> GetAllLogEntryFullDetails(int logTypeId)
        {
            // The filter is deferred: it runs each time the result is enumerated, not when this
            // method returns.
            return logEntryRepository.All.Where(l => l.LogTypeId.Equals(logTypeId));
        }

        public IEnumerable<LogEvent> GetAllLogEvents()
        {
            return logEventRepository.All;
        }

        public IDictionary<int, string> GetLogEventsIDandName(bool refresh = false)
        {
            // Clearing the cache makes the lookup below reload from the repository.
            if (refresh)
            {
                preLoadedLogEvents = null;
            }

            // The ?? assignment loads and stores the dictionary only when the cache is null, so
            // repeated calls return the same dictionary object.
            return preLoadedLogEvents ?? (preLoadedLogEvents = logEventRepository.GetIdsAndNamesDictionary());
        }

        public void DeleteAllErrorLogs()
        {
            // Ids are read first and each is deleted individually; with no ids the loop is skipped
            // but SaveChanges still runs.
            IEnumerable<int> allErrorLogIds = errorLogRepository.GetAllIds();

            foreach (var id in allErrorLogIds)
            {
                errorLogRepository.Delete(id);
            }

            unitOfWork.SaveChanges();
        }

        public void DeleteAllSystemAndManagementLogEntries()
        {
            // Removes entries of every log type, since GetAllIds is not filtered by LogTypeId.
            IEnumerable<int> allLogEntryIds = logEntryRepository.GetAllIds();

            foreach (var id in allLogEntryIds)
            {
                logEntryRepository.Delete(id);
            }

            unitOfWork.SaveChanges();
        }
    }
}
