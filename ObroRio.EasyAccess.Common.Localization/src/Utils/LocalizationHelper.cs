namespace ObroRio.EasyAccess.Common.Localization.Utils
{
    using System;
    using System.Reflection;
    using System.Resources;

    /// <summary>
    /// Looks up the display name of a property in a strongly typed resource class.
    /// </summary>
    public static class LocalizationHelper
    {
        /// <summary>
        /// Returns the text stored under <paramref name="propertyName"/> in the resource class
        /// <paramref name="resourceType"/>; the name itself when no class is given or it holds no such key.
        /// </summary>
        public static string LocalizePropertyName(string propertyName, Type resourceType)
        {
            if (resourceType == null || string.IsNullOrEmpty(propertyName))
            {
                return propertyName;
            }

            var resourceManagerProperty = resourceType.GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            var resourceManager = resourceManagerProperty?.GetValue(null, null) as ResourceManager;

            return resourceManager?.GetString(propertyName) ?? propertyName;
        }
    }
}
