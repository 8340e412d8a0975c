using System;
using System.Reflection;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;

namespace ObroRio.EasyAccess.Data.Model.Extensions
{
    /// <summary>
    /// Defines serialization rules used by the entity. These rules are applied only if the Serializer
    /// attributes are marked with SerializerType.OverrideEnable, thus enabling the serializer to 
    /// enter runtime rules.
    /// </summary>
    public class SerializerRules
    {

        /// <summary>
        /// Gets the enumeration rules. The key represents the entity property name, 
        /// defined in an Enum. The tuple contains instances of serialization and deserialization
        /// implementation of some common logic. 
        /// </summary>
        /// <value>
        /// The enumeration rules.
        /// </value>
        internal Dictionary<string, Tuple<Func<int, string>, Func<string, int>>> EnumSerializationRules { get; private set; }

        /// <summary>
        /// Gets the constructor override rule. This can be applied in-child when using child classes.
        /// The input parameter refers to an XElement containing all serialized information of the own object.
        /// This serialized content contains only properties defined in the own class and base classes, not in 
        /// child classes.
        /// </summary>
        /// <value>
        /// The constructor rule.
        /// </value>
        internal Func<XElement, IEntity<int>> ConstructorOverrideRule { get; private set; }

        /// <summary>
        /// Defines serialization override for properties. By applying a rule to a certain property, 
        /// the process of Serialization ignores the language extraction and marshalling and applies your rule.
        /// </summary>
        /// <value>
        /// The property serialization rules.
        /// </value>
        internal List<SerializerAttributeOverride> PropertySerializationRules { get; private set; }

        /// <summary>
        /// Gets the cached rules. We cache expensive operations over the declared type.
        /// </summary>
        /// <value>
        /// The cached rules.
        /// </value>
        internal Dictionary<Type, List<KeyValuePair<PropertyInfo, ISerializerAttribute>>> CachedRules { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializerRules" /> class.
        /// </summary>
        public SerializerRules()
        {
            // Only the enum rules are created here; PropertySerializationRules stays null until
            // the first property rule is added, and ConstructorOverrideRule stays null until one
            // is set, so readers must allow for null.
            EnumSerializationRules = new Dictionary<string, Tuple<Func<int, string>, Func<string, int>>>();
        }

        /// <summary>
        /// Adds an enumeration serialization rule. You must pass the serialization and deserialization classes for a proper enum handling.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="serializationRule">The serialization rule.</param>
        /// <param name="deserializationRule">The deserialization rule.</param>
        /// <exception cref="System.ArgumentNullException">
        /// propertyName
        /// or
        /// serializationRule
        /// or
        /// deserializationRule
        /// </exception>
        public void AddEnumerationRule(string propertyName, Func<int, string> serializationRule, Func<string, int> deserializationRule)
        {
            // A blank or whitespace-only name is rejected along with null, since it could never
            // match a property name key.
            if (string.IsNullOrWhiteSpace(propertyName))
                throw new ArgumentNullException("propertyName");

            // Both directions are required so that a value written by one rule can always be read
            // back by the other.
            if (serializationRule == null) throw new ArgumentNullException("serializationRule");
            if (deserializationRule == null) throw new ArgumentNullException("deserializationRule");

            // The indexer replaces any earlier rule for the same property instead of throwing, so
            // the last registration wins.
            EnumSerializationRules[propertyName] = new Tuple<Func<int, string>, Func<string, int>>(serializationRule, deserializationRule);
        }

        /// <summary>
        /// Applies inherit object creation (used to overcome old versions of the code).
        /// </summary>
        /// <param name="rule">The rule.</param>
        public void SetConstructorRule(Func<XElement, IEntity<int>> rule)
        {
            // Null is accepted and leaves no constructor override in place.
            ConstructorOverrideRule = rule;
        }
        
        /// <summary>
        /// This sets a custom serialization rule to the specified property.
        /// </summary>
        /// <param name="serializedName">The serialized name. If null, will use the decorated serialized name.</param>
        /// <param name="position">The serialization position (if any id is already defined, omits this operation, so be carefull when adding overrides
        /// within child entities, as the position is shared by the entity path.).</param>
        /// <param name="serializationFunction">The serialization function. This enables marshall of the original data from serialized/deserialized polymorphism,
        /// from string to object and vice-versa. SEE: UtilsConverter for usability.</param>
        /// <param name="deserializationFunction">The deserialization function; without one the property is only written.</param>
        /// <param name="serializerOverride">The serializer override.</param>
        public void AddPropertySerializationRule(string serializedName, int position, Func<IEntity<int>, object> serializationFunction, Action<string, IEntity<int>> deserializationFunction = null, SerializerType serializerOverride = SerializerType.SkipIfEmpty)
        {
            // The list is created lazily on the first rule, so it stays null on an instance that
            // never receives a property rule.
            PropertySerializationRules = PropertySerializationRules ?? new List<SerializerAttributeOverride>();
            // If not defined, a valid serialization type is forced to take the initial behavior.
            if ((serializerOverride & (SerializerType)0xFF) == 0)
                serializerOverride |= SerializerType.PassThrough;

            // Check if it is already defined by the upper code.
            if (PropertySerializationRules.Any(r => r.Position == position))
                throw new InvalidOperationException("Redundant property serialization override declaration.");

            // Stored in insertion order; the serializedName may be null, and the position must be
            // unique across all rules of this instance.
            PropertySerializationRules.Add(new SerializerAttributeOverride(serializedName, position, serializationFunction, deserializationFunction, serializerOverride));
        }
    }
}
