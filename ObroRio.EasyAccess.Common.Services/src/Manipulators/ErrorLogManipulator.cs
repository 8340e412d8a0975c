/*
 * Lets callers create ErrorLog entities through the manipulator contract by asking an
 * ILoggingManager for a new instance. All other operations (saving, both validations and
 * reverting) throw NotSupportedException on every call.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Logging;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class ErrorLogManipulator : IEntityManipulator<ErrorLog, int>
    {
        /// <summary>
        /// Read only by CreateNew.
        /// </summary>
        private readonly ILoggingManager manager;

        public ErrorLogManipulator(ILoggingManager loggingManager)
        {
            this.manager = loggingManager;
        }

        #region IEntityManipulator<ErrorLog,int> Members

        public ErrorLog CreateNew()
        {
            return this.manager.CreateNewErrorLog();
        }

        /// <summary>
        /// Throws before looking at its argument, so even a null entity produces
        /// NotSupportedException rather than ArgumentNullException.
        /// </summary>
        public void InsertOrUpdate(ErrorLog entity)
        {
            throw new NotSupportedException();
        }

        public ValidationResult<ErrorLog> ValidateProperty(ErrorLog entity, Expression<Func<ErrorLog, object>> propertyDescriptor)
        {
            throw new NotSupportedException();
        }

        public ValidationResult<ErrorLog> Validate(ErrorLog entity)
        {
            throw new NotSupportedException();
        }

        public void RevertChanges(object untypedEntity)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
