/*
 * Declares a job clean-up contract with two overloads, one taking a locking-plan id and one taking
 * a Lockingplan entity.
 */
namespace ObroRio.EasyAccess.Common.Services
{
    using ObroRio.EasyAccess.Data.Model.LockingPlans;

    public interface IJobCleanUpManager
    {
        void CleanUpJobs(int lockingplanId);

        void CleanUpJobs(Lockingplan lockingplan);
    }
}
