namespace ObroRio.EasyAccess.Common.Core.WindowsRegistry
{
    using Microsoft.Win32;

    /// <summary>
    /// String values of the current Windows user, under HKEY_CURRENT_USER\SOFTWARE\SEA\GarveDex
    /// access unless another sub key is given.
    /// </summary>
    public class UserRegistrySettings : IUserRegistrySettings
    {
        internal const string DefaultSubKeyName = @"SOFTWARE\SEA\GarveDex access";

        private readonly string subKeyName;

        public UserRegistrySettings(string subKeyName = null)
        {
            this.subKeyName = subKeyName ?? DefaultSubKeyName;
        }

        /// <summary>
        /// The stored value, or null when the key or the value does not exist.
        /// </summary>
        public string GetRegistryValue(string key)
        {
            using (var subKey = Registry.CurrentUser.OpenSubKey(this.subKeyName))
            {
                return subKey?.GetValue(key) as string;
            }
        }

        public void SetRegistryValue(string key, string value)
        {
            using (var subKey = Registry.CurrentUser.CreateSubKey(this.subKeyName))
            {
                subKey.SetValue(key, value ?? string.Empty);
            }
        }
    }
}
