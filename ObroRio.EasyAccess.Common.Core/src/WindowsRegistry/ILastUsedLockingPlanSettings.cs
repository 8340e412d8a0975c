/*
 * Declares reading and saving the last used locking plan number, which is kept as a string.
 */
namespace ObroRio.EasyAccess.Common.Core.WindowsRegistry
{
    public interface ILastUsedLockingPlanSettings
    {
        string GetLastUsedLockingPlanNumber();
        void SaveLastUsedLockingPlanNumber(string lockingPlanNumber);
    }
}
