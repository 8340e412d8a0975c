namespace ObroRio.EasyAccess.ImportExport.Services
{
    /// <summary>
    /// LP Deletion Service.
    /// </summary>
    public interface ILockingPlanDeletionService
    {
        /// <summary>
        /// Main Logic to delete the Complete LP with all his children.
        /// </summary>
        /// <param name="deletePersonalData">Switch for Personal Data which should be deleted or not.</param>
        void LockingPlanDeletion(bool deletePersonalData);

        /// <summary>
        /// Check if requested LpId is in database.
        /// </summary>
        /// <param name="lockingPlanId">LockingPlandID.</param>
        /// <returns><see cref="bool"/> value.</returns>
        bool IsLockingPlanInDB(int lockingPlanId);
    }
}
