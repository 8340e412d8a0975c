namespace ObroRio.EasyAccess.Common.Core.WindowsRegistry
{
    /// <summary>
    /// The number of the locking plan the user worked in last, kept in the registry so the login
    /// window can offer it again.
    /// </summary>
    public class LastUsedLockingPlanSettings : ILastUsedLockingPlanSettings
    {
        private const string LockingPlanNumberValueName = "LastUsedLockingPlan";

        private readonly UserRegistrySettings registrySettings = new UserRegistrySettings();

        public string GetLastUsedLockingPlanNumber()
        {
            return this.registrySettings.GetRegistryValue(LockingPlanNumberValueName);
        }

        public void SaveLastUsedLockingPlanNumber(string lockingPlanNumber)
        {
            this.registrySettings.SetRegistryValue(LockingPlanNumberValueName, lockingPlanNumber);
        }
    }
}
