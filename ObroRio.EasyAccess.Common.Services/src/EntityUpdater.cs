/*
 * Applies a list of value modifications to an object's properties by reflection. Each
 * modification's Path is split on dots. The first segment is looked up among the public instance
 * properties of the entity's runtime type. Deeper segments are walked by UpdateProperty, reading
 * each intermediate value until the last segment is set to NewValue. Both methods share one cache
 * of property maps per type. Segments that match no property are skipped without error.
 */
namespace ObroRio.EasyAccess.Common.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using GalleTec.Utility.Core.Collections;

    public class EntityUpdater
    {
        private static readonly char[] Separator = new[] { '.' };

        /// <summary>
        /// Built once per runtime type on first lookup and then reused. Keys are exact property
        /// names, so lookups are case-sensitive.
        /// </summary>
        private static readonly LazyCache<System.Type, Dictionary<string, PropertyInfo>> ReflectionCache =
            new LazyCache<System.Type, Dictionary<string, PropertyInfo>>(
                t => t.GetProperties(BindingFlags.Instance | BindingFlags.Public).ToDictionary(p => p.Name, p => p));

        public static void Update(object entity, IEnumerable<ValueModification> jobPropertiesModifications)
        {
            System.Type type = entity.GetType();

            Dictionary<string, PropertyInfo> properties = ReflectionCache[type];

            // Adjust properties
            foreach (ValueModification jobPropertyModification in jobPropertiesModifications)
            {
                // For example, "Address.City" gives ["Address", "City"], while a path without a
                // dot gives one segment that is set directly on the entity.
                var propArray = jobPropertyModification.Path.Split(Separator);
                PropertyInfo prop;
                if (properties.TryGetValue(propArray[0], out prop))
                {
                    if (propArray.Length > 1)
                    {
                        UpdateProperty(1, propArray, prop.GetValue(entity, null), jobPropertyModification.NewValue); // Deep change - recursivly go through sub-structures
                    }
                    else
                    {
                        prop.SetValue(entity, jobPropertyModification.NewValue, null);
                    }
                }
            }
        }

        /// <summary>
        /// index is the path segment to resolve on subObject. Recursion stops at the last segment.
        /// A null intermediate value makes GetType throw.
        /// </summary>
        private static void UpdateProperty(int index, string[] propArray, object subObject, object value)
        {
            System.Type type = subObject.GetType();

            PropertyInfo prop;
            if (ReflectionCache[type].TryGetValue(propArray[index], out prop))
            {
                if (propArray.Length > index + 1)
                {
                    UpdateProperty(index + 1, propArray, prop.GetValue(subObject, null), value);
                }
                else
                {
                    prop.SetValue(subObject, value, null);
                }
            }
        }
    }
}
