namespace ObroRio.EasyAccess.Common.Core.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using ObroRio.EasyAccess.Common.Core.Attributes;

    /// <summary>
    /// Property lists of view model types and access to values by dotted property path.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// The names of all public instance properties of <paramref name="type"/>.
        /// </summary>
        public static IList<string> GetPropertyList(Type type)
        {
            return GetProperties(type).Select(p => p.Name).ToList();
        }

        /// <summary>
        /// As <see cref="GetPropertyList"/>, less the properties marked
        /// <see cref="NoRaisePropertyChangeOnValidate"/>.
        /// </summary>
        public static IList<string> GetValidatingPropertyList(Type type)
        {
            return GetProperties(type)
                .Where(p => !p.IsDefined(typeof(NoRaisePropertyChangeOnValidate), true))
                .Select(p => p.Name)
                .ToList();
        }

        /// <summary>
        /// The value at the dotted <paramref name="propertyPath"/>; null when a step on the way is null.
        /// </summary>
        public static object GetPropertyPathValue(object source, string propertyPath)
        {
            foreach (var name in propertyPath.Split('.'))
            {
                if (source == null)
                {
                    return null;
                }

                source = GetProperty(source, name).GetValue(source, null);
            }

            return source;
        }

        /// <summary>
        /// Sets the value at the dotted <paramref name="propertyPath"/>.
        /// </summary>
        public static void SetPropertyPathValue(object target, string propertyPath, object value)
        {
            PropertyHelper.SetPropertyValue(target, propertyPath, value);
        }

        private static IEnumerable<PropertyInfo> GetProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0);
        }

        private static PropertyInfo GetProperty(object source, string name)
        {
            var property = source.GetType().GetProperty(name);
            if (property == null)
            {
                throw new ArgumentException(string.Format("{0} has no property {1}.", source.GetType().Name, name));
            }

            return property;
        }
    }
}
