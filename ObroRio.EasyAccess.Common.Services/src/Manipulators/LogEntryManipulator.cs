/*
 * Supports only two manipulator operations for LogEntry, creating and saving, and forwards both to
 * an ILoggingManager. Validating the whole entity or a single property, and reverting changes,
 * throw NotSupportedException. Callers can therefore create and store entries but cannot run them
 * through a validation step first.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Logging;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class LogEntryManipulator : IEntityManipulator<LogEntry, int>
    {
        private readonly ILoggingManager manager;

        public LogEntryManipulator(ILoggingManager loggingManager)
        {
            this.manager = loggingManager;
        }

        #region IEntityValidator<LogEntry,int> Members

        public void InsertOrUpdate(LogEntry logEntry)
        {
            // The entry goes to the manager unchecked, because this class offers no working
            // validation to run beforehand.
            this.manager.InsertOrUpdateLogEntry(logEntry);
        }

        public ValidationResult<LogEntry> ValidateProperty(LogEntry entity, Expression<Func<LogEntry, object>> propertyDescriptor)
        {
            throw new NotSupportedException();
        }

        public ValidationResult<LogEntry> Validate(LogEntry entity)
        {
            throw new NotSupportedException();
        }

        public void RevertChanges(object untypedEntity)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEntityManipulator<LogEntry,int> Members

        public LogEntry CreateNew()
        {
            return this.manager.CreateNewLogEntry();
        }

        #endregion
    }
}
