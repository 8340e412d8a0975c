using System.Collections.Generic;
using System.Reflection;

namespace ObroRio.EasyAccess.Data.Model.Extensions
{
    /// <summary>
    /// Keeps track of the serialization configuration for a type.
    /// </summary>
    internal class TypeSerializationConfiguration
    {
        /// <summary>
        /// Gets the serialization configuration. This configuration is linked with the serializer attribute 
        /// that is defined in the entity.
        /// </summary>
        /// <value>
        /// The serialization configuration.
        /// </value>
        public List<KeyValuePair<PropertyInfo, ISerializerAttribute>> PropertiesConfiguration { get; private set; }

        /// <summary>
        /// Gets the entity code property. Used for rapid access only, independenly of the PropertiesConfiguration.
        /// </summary>
        /// <value>
        /// The entity code property.
        /// </value>
        public PropertyInfo EntityCodeProperty { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeSerializationConfiguration" /> class.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="entityCodeProperty">The entity code property.</param>
        public TypeSerializationConfiguration(List<KeyValuePair<PropertyInfo, ISerializerAttribute>> properties, PropertyInfo entityCodeProperty)
        {
            // The list is kept as given, not copied, so later changes by the caller show up in
            // this configuration.
            PropertiesConfiguration = properties;
            // Kept apart from PropertiesConfiguration so the code property can be reached without
            // searching the list.
            EntityCodeProperty = entityCodeProperty;
        }
    }
}
