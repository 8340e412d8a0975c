using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Logging;

namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Defines the operations for the Logging manager
    /// </summary>
    public interface ILoggingManager
    {
        /// <summary>
        /// Gets the manipulator <see cref="ErrorLog"/> entities
        /// </summary>
        IEntityManipulator<ErrorLog, int> ErrorLogManipulator { get; }

        /// <summary>
        /// Gets the manipulator for <see cref="LogEntry"/> entities
        /// </summary>
        IEntityManipulator<LogEntry, int> LogEntryManipulator { get; }

        /// <summary>
        /// Revert changes performed on the <see cref="LogEntry"/> or <see cref="ErrorLog"/> object
        /// </summary>
        /// <param name="entity">a <see cref="LogEntry"/> or <see cref="ErrorLog"/> entity instance</param>
        void RevertChanges(object entity);

        /// <summary>
        /// Gets all error logs with full data.
        /// </summary>
        /// <returns>
        /// The enumeration of <see cref="ErrorLog"/> instances.
        /// </returns>
        IEnumerable<ErrorLog> GetAllErrorLogFullDetails();

        /// <summary>
        /// Creates a new <see cref="ErrorLog"/> with default values
        /// </summary>
        /// <returns>
        /// The <see cref="ErrorLog"/> instance.
        /// </returns>
        /// <remarks>
        /// The created log entry will be empty and has to be filled from outside.
        /// </remarks>
        ErrorLog CreateNewErrorLog();

        /// <summary>
        /// Creates a new <see cref="LogEntry"/> with default values.
        /// </summary>
        /// <returns>
        /// The <see cref="LogEntry"/> instance
        /// </returns>
        LogEntry CreateNewLogEntry();

        /// <summary>
        /// Creates a new <see cref="LogEntry"/> and fills it with values.
        /// </summary>
        /// <param name="eventId">The ID of the log event which should be logged.</param>
        /// <param name="content">The content which should be logged.</param>
        /// <returns>
        /// The <see cref="LogEntry"/> instance.
        /// </returns>
        LogEntry CreateNewSystemLog(int eventId, string content);

        /// <summary>
        /// Creates a new <see cref="LogEntry"/> instance.
        /// </summary>
        /// <param name="eventId">The ID of the log event which should be logged.</param>
        /// <param name="content">The content which should be logged.</param>
        /// <param name="save">Determines whether the new log entry should be directly saved to the ReadStore.</param>
        /// <returns>
        /// The <see cref="LogEntry"/> instance.
        /// </returns>
        LogEntry CreateNewSystemLog(int eventId, string content, bool save);

        /// <summary>
        /// Creates a new <see cref="LogEntry"/> instance with the default management event id.
        /// </summary>
        /// <param name="content">The content which should be logged.</param>
        /// <returns>
        /// The <see cref="LogEntry"/> instance.
        /// </returns>
        LogEntry CreateNewManagementLog(string content);

        /// <summary>
        /// Creates a new <see cref="LogEntry"/> instance with the default management event id.
        /// </summary>
        /// <param name="content">The content which should be logged.</param>
        /// <param name="save">Determines whether the new log entry should be directly saved to the ReadStore.</param>
        /// <returns>
        /// The <see cref="LogEntry"/> instance.
        /// </returns>
        LogEntry CreateNewManagementLog(string content, bool save);

        /// <summary>
        /// Saves the <see cref="LogEntry"/> to the ReadStore.
        /// </summary>
        /// <param name="logEntry">The <see cref="LogEntry"/> to save.</param>
        void InsertOrUpdateLogEntry(LogEntry logEntry);

        /// <summary>
        /// Gets all log entries with full data.
        /// </summary>
        /// <param name="logTypeId">
        /// The ID corresponding to the log special type.
        /// </param>
        /// <returns>
        /// The enumeration of <see cref="LogEntry"/> instances.
        /// </returns>
        IEnumerable<LogEntry> GetAllLogEntryFullDetails(int logTypeId);

        /// <summary>
        /// Gets all log events.
        /// </summary>
        /// <returns>
        /// The enumeration of <see cref="LogEvent"/> instances.
        /// </returns>
        IEnumerable<LogEvent> GetAllLogEvents();

        /// <summary>
        /// Gets the ids and name of all log events.
        /// </summary>
        /// <param name="refresh">Determines whether the repository should be refreshed before data is loaded.</param>
        /// <returns>
        /// The enumeration of <see cref="object"/>instances.
        /// </returns>
        IDictionary<int, string> GetLogEventsIDandName(bool refresh = false);

        /// <summary>
        /// Permanently deletes all <see cref="ErrorLog"/> from ContextManager and save changes.
        /// </summary>
        void DeleteAllErrorLogs();

        /// <summary>
        /// Permanently deletes all <see cref="LogEntry"/> which is System or Management log from ContextManager and save changes.
        /// </summary>
        void DeleteAllSystemAndManagementLogEntries();
    }
}
