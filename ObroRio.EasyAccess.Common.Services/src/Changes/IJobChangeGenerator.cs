namespace ObroRio.EasyAccess.Common.Services.Changes
{
    using System;
    using System.Collections.Generic;

    using EntityChange = ObroRio.EasyAccess.Data.Model.Jobs.EntityChange;

    /// <summary>
    /// The base entity change generator.
    /// </summary>
    public interface IJobChangeGenerator
    {
        /// <summary>
        /// Generates the changes.
        /// </summary>
        /// <param name="modifications">The modifications.</param>
        /// <param name="username">The username.</param>
        /// <param name="lockingPlanId">The locking plan id.</param>
        /// <param name="timeStamp">The time stamp.</param>
        /// <returns>IEnumerable of entity changes.</returns>
        IEnumerable<EntityChange> GenerateChanges(IEnumerable<IJobModification> modifications, string username, int lockingPlanId, DateTime timeStamp);
    }
}
