/*
 * Turns an id into localized text: it looks the id up in an id-to-name table, then uses the found
 * name as the key into a ResourceManager, falling back to the name itself.
 */
using System.Collections.Generic;
using System.Resources;

namespace ObroRio.EasyAccess.Common.Services.Resources
{
    public static class ResourceExtensions
    {
        public static string GetLocalization(this IReadOnlyDictionary<int, string> dictionary, int key, ResourceManager resourceManager, string notExistingValue)
        {
            // A null table yields string.Empty, whereas a missing key yields the caller's
            // notExistingValue.
            if (dictionary == null)
            {
                return string.Empty;
            }

            string value;

            if (!dictionary.TryGetValue(key, out value))
            {
                return notExistingValue;
            }

            return resourceManager.LocalizeKeyCode(value);
        }

        private static string LocalizeKeyCode(this ResourceManager resourceManager, string keyCode)
        {
            return resourceManager.GetString(keyCode) ?? keyCode;
        }
    }
}
