/*
 * Declares reading and writing string values by string key.
 */
namespace ObroRio.EasyAccess.Common.Core.WindowsRegistry
{
    public interface IUserRegistrySettings
    {
        string GetRegistryValue(string key);
        void SetRegistryValue(string key, string value);
    }
}
