/*
 * Implements the manipulator contract for JobTransfer without delegating any work to a manager; a
 * new entity comes from the parameterless constructor.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class JobTransferManipulator : IEntityManipulator<JobTransfer, int>
    {
        /// <summary>
        /// Assigned once in the constructor without a null check.
        /// </summary>
        private readonly IJobManager jobManager;

        public JobTransferManipulator(IJobManager jobManager)
        {
            this.jobManager = jobManager;
        }

        #region IEntityValidator<JobTransfer,int> Members

        public ValidationResult<JobTransfer> ValidateProperty(JobTransfer entity, Expression<Func<JobTransfer, object>> propertyDescriptor)
        {
            return null;
        }

        public ValidationResult<JobTransfer> Validate(JobTransfer entity)
        {
            return null;
        }

        #endregion

        #region IEntityManipulator<JobTransfer,int> Members

        public JobTransfer CreateNew()
        {
            // Each call returns a new, separate instance built by the parameterless constructor.
            return new JobTransfer();
        }

        public void RevertChanges(object untypedEntity)
        {
        }

        public void InsertOrUpdate(JobTransfer entity)
        {
        }

        #endregion
    }
}
