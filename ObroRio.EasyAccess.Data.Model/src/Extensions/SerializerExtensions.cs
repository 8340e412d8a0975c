/*
 * Converts IEntity<int> objects to XElement trees and back by reflection. AnalyzeType finds each
 * public property marked with SerializerAttribute, orders the entries by Position and keeps the
 * result in ReflectionCache. When SerializerRules supply PropertySerializationRules,
 * MergePropertyConfig folds those entries in by Position and caches the merged list on the rules
 * object. Serialization writes one child element per entry in that order. Deserialization creates
 * the entity with new() and reads each named child back, converting text by the SerializerType
 * bits. A missing value throws unless its entry carries SkipIfEmpty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using GalleTec.Utility.Core.Collections;
// ReSharper disable SuggestBaseTypeForParameter

namespace ObroRio.EasyAccess.Data.Model.Extensions
{
    #region SerializerAttributeOverride (internal)

    /// <summary>
    /// Describes an entry whose value comes from delegates rather than from a property.
    /// SerializeType calls SerializationFunction with the entity. DeserializeProperty passes the
    /// element text, or the whole element markup when ContainsElement is set, to
    /// DeserializationFunction. An entry whose DeserializationFunction is null is left out when
    /// reading. Unlike SerializerAttribute, the constructor keeps serializerOverride exactly as
    /// given.
    /// </summary>
    internal class SerializerAttributeOverride : ISerializerAttribute
    {
        private const string Namespace = "http://www.sea.ch/EasyAccess";
        public int Position { get; private set; }
        public XName SerializedName { get; private set; }
        public Func<IEntity<int>, object> SerializationFunction { get; private set; }
        public Action<string, IEntity<int>> DeserializationFunction { get; private set; }
        public SerializerType SerializerOverride { get; private set; }

        public SerializerAttributeOverride(string serializedName, int position, Func<IEntity<int>, object> serializationFunction, Action<string, IEntity<int>> deserializationFunction, SerializerType serializerOverride)
        {
            // The name is placed in the Namespace constant, so the Element and Elements lookups
            // during deserialization match only children in that namespace.
            SerializedName = XName.Get(serializedName, Namespace);
            Position = position;
            SerializationFunction = serializationFunction;
            DeserializationFunction = deserializationFunction;
            SerializerOverride = serializerOverride;
        }
    }

    #endregion

    #region SerializerEntityCode

    /// <summary>
    /// Marker attribute: AnalyzeType hands the first public property carrying it to
    /// TypeSerializationConfiguration, whether or not that property is also serialized.
    /// </summary>
    public class SerializerEntityCodeAttribute : Attribute
    {
    }

    #endregion

    #region SerializerAttribute

    /// <summary>
    /// Marks a public property for XML serialization under SerializedName. Position decides the
    /// order of its element among the type's entries, and SerializerOverride chooses the value
    /// conversion plus modifiers such as SkipIfEmpty.
    /// </summary>
    public class SerializerAttribute : Attribute, ISerializerAttribute
    {
        private const string Namespace = "http://www.sea.ch/EasyAccess";

        public int Position { get; private set; }
        public object DefaultValue { get; private set; }
        public XName SerializedName { get; private set; }
        public SerializerType SerializerOverride { get; private set; }

        public SerializerAttribute(string serializedName, int position, SerializerType serializerOverride = SerializerType.PassThrough, object defaultValue = null)
        {
            SerializedName = XName.Get(serializedName, Namespace);
            Position = position;
            DefaultValue = defaultValue;

            // When no bit inside SerializerTypeFlag is set, PassThrough is added and the modifier
            // bits stay. So SkipIfEmpty alone becomes SkipIfEmpty | PassThrough, and the value is
            // written unconverted.
            if ((serializerOverride & SerializerType.SerializerTypeFlag) == 0)
            {
                serializerOverride |= SerializerType.PassThrough;
            }

            SerializerOverride = serializerOverride;
        }
    }

    #endregion

    #region Serializer Extension

    // ReSharper disable RedundantCast
    // ReSharper disable PossibleInvalidCastExceptionInForeachLoop
    // ReSharper disable ReturnValueOfPureMethodIsNotUsed
    // ReSharper disable PossibleInvalidOperationException
    public static class SerializerExtensions
    {
        /// <summary>
        /// Used only by NullableParser to get the underlying type of a Nullable&lt;T&gt; property,
        /// with one converter per property type.
        /// </summary>
        private static readonly LazyCache<Type, NullableConverter> ConverterMap = new LazyCache<Type, NullableConverter>(t => new NullableConverter(t));
        /// <summary>
        /// Holds AnalyzeType's result per entity type, so reflection over a type's attributes feeds
        /// both Serialize and DeserializeSeaEntity from one shared table.
        /// </summary>
        private static readonly LazyCache<Type, TypeSerializationConfiguration> ReflectionCache = new LazyCache<Type, TypeSerializationConfiguration>(AnalyzeType);
        /// <summary>
        /// Holds MaxLength values per serialized property. AnalyzeType fills it as a side effect,
        /// and NullableParser reads it to cut over-long text on deserialization. Dictionary.Add
        /// requires each PropertyInfo to be recorded only once.
        /// </summary>
        private static readonly Dictionary<PropertyInfo, int> LengthConstrainCache = new Dictionary<PropertyInfo, int>();

        /// <summary>
        /// Reads the serialization layout of a type. Every public instance property whose
        /// attributes, inherited ones included, contain a SerializerAttribute becomes a
        /// (PropertyInfo, attribute) pair. If a property has several such attributes, the first one
        /// is used.
        /// </summary>
        private static TypeSerializationConfiguration AnalyzeType(Type type)
        {
            var propertyConfigurations = new List<KeyValuePair<PropertyInfo, ISerializerAttribute>>();
            var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public).ToList();

            foreach (var property in properties.Where(p => p.GetCustomAttributes(true).Any(attr => attr is SerializerAttribute)))
            {
                var serializerAttribute = property.GetCustomAttributes(typeof(SerializerAttribute), true).Select(attr => attr as SerializerAttribute).First();
                propertyConfigurations.Add(new KeyValuePair<PropertyInfo, ISerializerAttribute>(property, serializerAttribute));

                var customAttribute = property.GetCustomAttribute<MaxLengthAttribute>(true);
                if (customAttribute != null)
                {
                    LengthConstrainCache.Add(property, customAttribute.Length);
                }
            }

            // OrderBy is stable, so Positions 3, 1, 2 become 1, 2, 3, and two entries with the
            // same Position keep the order GetProperties returned them in.
            propertyConfigurations = propertyConfigurations.OrderBy(kvp => kvp.Value.Position).ToList();

            // Searched among all public properties, not just serialized ones; null when none
            // carries SerializerEntityCodeAttribute.
            var entityCodeAttribute = properties.FirstOrDefault(p => p.GetCustomAttributes(true).Any(attr => attr is SerializerEntityCodeAttribute));

            return new TypeSerializationConfiguration(propertyConfigurations, entityCodeAttribute);
        }

        /// <summary>
        /// Looks up the layout of the runtime type, not the static one, so properties declared on a
        /// derived class are written too; the caller picks the root element name.
        /// </summary>
        public static XElement Serialize(this IEntity<int> entity, XName name, SerializerRules rules = null)
        {
            return SerializeType(ReflectionCache[entity.GetType()], name, entity, rules);
        }

        /// <summary>
        /// Has no new() constraint, so the entity can only come from rules.ConstructorOverrideRule,
        /// which receives the whole element; without that rule the call throws.
        /// </summary>
        public static TEntity DeserializeSeaAbstractEntity<TEntity>(this XElement element, SerializerRules rules) where TEntity : IEntity<int>
        {
            return DeserializeAbstractType<TEntity>(element, rules);
        }

        /// <summary>
        /// The ConstructorOverrideRule in rules is skipped unless allowConstructorOverride is true.
        /// Otherwise the entity is created with new() and filled from the element's children.
        /// </summary>
        public static TEntity DeserializeSeaEntity<TEntity>(this XElement element, SerializerRules rules = null, bool allowConstructorOverride = false) where TEntity : IEntity<int>, new()
        {
            return DeserializeType<TEntity>(ReflectionCache[typeof(TEntity)], element, rules, allowConstructorOverride);
        }

        /// <summary>
        /// Builds an element named elementName and appends one child per configuration entry in
        /// Position order. It uses the merged configuration when rules carry
        /// PropertySerializationRules.
        /// </summary>
        private static XElement SerializeType(TypeSerializationConfiguration configuration, XName elementName, IEntity<int> entity, SerializerRules rules)
        {
            var element = new XElement(elementName);
            var config = configuration.PropertiesConfiguration;

            if (rules != null && rules.PropertySerializationRules != null)
            {
                config = MergePropertyConfig(config, rules, entity.GetType());
            }

            config.ForEach(c => // for each property Key = PropertyInfo, Value = SerializationConfig
            {
                var serializerOverride = c.Value.SerializerOverride;
                var serializerAttributeOverride = c.Value as SerializerAttributeOverride;
                // For delegate entries with ContainsElement, the delegate builds the complete
                // child element itself, which is added without a SerializedName wrapper. A result
                // that is null or not an XElement counts as missing.
                if (serializerAttributeOverride != null && serializerOverride.HasFlag(SerializerType.ContainsElement))
                {
                    var serializatedElement = serializerAttributeOverride.SerializationFunction(entity) as XElement;
                    if (serializatedElement != null)
                    {
                        element.Add(serializatedElement);
                    }
                    else
                    {
                        if (!serializerOverride.HasFlag(SerializerType.SkipIfEmpty))
                        {
                            throw new InvalidOperationException("Mandatory property XML serialization failed.");
                        }
                    }
                }
                else
                {
                    // Plain entries read the property through reflection. Delegate entries without
                    // ContainsElement return a value that is wrapped in an element named
                    // SerializedName, like a property value.
                    object propertyValue = serializerAttributeOverride == null ? c.Key.GetValue(entity, null) : (object)serializerAttributeOverride.SerializationFunction(entity);

                    // Only a null value is skipped, and only with SkipIfEmpty. Without that flag a
                    // null still yields an empty element: no content for PassThrough, an empty
                    // string for AsString.
                    if (propertyValue == null && serializerOverride.HasFlag(SerializerType.SkipIfEmpty))
                    {
                        return;
                    }

                    var newElement = new XElement(c.Value.SerializedName, SerializePropertyValue(propertyValue, c.Key, serializerOverride, rules));

                    element.Add(newElement);
                }
            });

            return element;
        }

        /// <summary>
        /// Converts a value before it becomes element content. The switch uses only the type bits
        /// of serializerOverride, so modifier flags never change the conversion.
        /// </summary>
        private static object SerializePropertyValue(object value, PropertyInfo propertyInfo, SerializerType serializerOverride, SerializerRules rules)
        {
            var serializerType = serializerOverride & SerializerType.SerializerTypeFlag;

            switch (serializerType)
            {
                case SerializerType.PassThrough:
                    break;
                case SerializerType.BoolAsInteger:
                    {
                        // true gives 1 and false gives 0. Any other value is parsed from its
                        // ToString text, so an int 1 stays 1, and a null value fails at ToString.
                        return (value is bool) ? ((bool)value ? 1 : 0) : int.Parse(value.ToString());
                    }
                case SerializerType.AsString:
                    {
                        if (value != null)
                            return value.ToString();

                        return string.Empty;
                    }
                case SerializerType.AsEnum:
                    {
                        // EnumSerializationRules maps a property name to a pair of delegates.
                        // Item1 turns the int value into the serialized value here, and Item2
                        // turns the text back into an int in DeserializePropertyValue.
                        if (rules == null || !rules.EnumSerializationRules.ContainsKey(propertyInfo.Name))
                        {
                            throw new InvalidOperationException("Missing serialization rules.");
                        }

                        return rules.EnumSerializationRules[propertyInfo.Name].Item1((int)value);
                    }
            }

            // PassThrough and any other type bits fall through, leaving the value for XElement to
            // format.
            return value;
        }

        private static TEntity DeserializeAbstractType<TEntity>(XElement entityElement, SerializerRules rules) where TEntity : IEntity<int>
        {
            if (rules != null && rules.ConstructorOverrideRule != null)
            {
                return (TEntity)rules.ConstructorOverrideRule(entityElement);
            }

            throw new InvalidOperationException("Constructor override rule is not specified.");
        }

        /// <summary>
        /// Order matters: a permitted ConstructorOverrideRule short-circuits everything. Otherwise
        /// the entity is created first, and each configuration entry then writes into it in
        /// Position order.
        /// </summary>
        private static TEntity DeserializeType<TEntity>(TypeSerializationConfiguration configuration, XElement entityElement, SerializerRules rules, bool allowConstructorOverride) where TEntity : IEntity<int>, new()
        {
            if (rules != null && rules.ConstructorOverrideRule != null && allowConstructorOverride)
            {
                return (TEntity)rules.ConstructorOverrideRule(entityElement);
            }

            var resultEntity = new TEntity();

            var properties = configuration.PropertiesConfiguration;
            if (rules != null && rules.PropertySerializationRules != null)
            {
                properties = MergePropertyConfig(properties, rules, typeof(TEntity));
            }

            properties.ForEach(c =>
            {
                var serializerType = c.Value.SerializerOverride;

                // With MultipleOccurences, every matching child is handed to DeserializeProperty
                // for the same property, so a plain property keeps the last one's value. Zero
                // matches do nothing and pass even without SkipIfEmpty, because the mandatory
                // check runs only for a null element.
                if (serializerType.HasFlag(SerializerType.MultipleOccurences))
                {
                    foreach (var element in entityElement.Elements(c.Value.SerializedName))
                    {
                        DeserializeProperty(element, c.Key, c.Value, rules, resultEntity);
                    }
                }
                else
                {
                    // Element returns the first matching child or null, and a null here reaches
                    // the mandatory check in DeserializeProperty.
                    DeserializeProperty(entityElement.Element(c.Value.SerializedName), c.Key, c.Value, rules, resultEntity);
                }
            });

            return resultEntity;
        }

        /// <summary>
        /// Sends a found element either to the entry's DeserializationFunction or, for plain
        /// attribute entries, to DeserializePropertyValue. A missing element throws
        /// InvalidDataException unless SkipIfEmpty is set.
        /// </summary>
        private static void DeserializeProperty<TEntity>(XElement propertyElement, PropertyInfo propertyInfo, ISerializerAttribute serializationConfig, SerializerRules rules, TEntity entity) where TEntity : IEntity<int>, new()
        {
            var serializerType = serializationConfig.SerializerOverride;
            if (propertyElement != null)
            {
                var attributeOverride = serializationConfig as SerializerAttributeOverride;
                if (attributeOverride != null && attributeOverride.DeserializationFunction != null)
                {
                    // ContainsElement delegates get the full element markup from ToString,
                    // matching the whole elements written during serialization; other delegates
                    // get only the text Value.
                    attributeOverride.DeserializationFunction(serializerType.HasFlag(SerializerType.ContainsElement) ? propertyElement.ToString() : propertyElement.Value, entity);
                }
                else
                {
                    if(attributeOverride == null)
                    {
                        DeserializePropertyValue(propertyInfo, entity, propertyElement.Value, serializerType, rules);
                    }
                }
            }
            else
            {
                if (!serializerType.HasFlag(SerializerType.SkipIfEmpty))
                {
                    throw new InvalidDataException(string.Format("Missing mandatory element [{0}]", serializationConfig.SerializedName));
                }
            }
        }

        /// <summary>
        /// Converts the element text by the type bits of serializerOverride and stores it through
        /// reflection. Type bits other than the four handled leave the property unchanged.
        /// </summary>
        private static void DeserializePropertyValue(PropertyInfo property, object entity, string propertyValue, SerializerType serializerOverride, SerializerRules rules)
        {
            var serializerType = serializerOverride & SerializerType.SerializerTypeFlag;

            switch (serializerType)
            {
                case SerializerType.BoolAsInteger:
                    // Only text that parses to 1 gives true, so "0" and "2" both give false;
                    // non-numeric text throws FormatException from int.Parse.
                    property.SetValue(entity, (int.Parse(propertyValue) == 1), null);
                    break;
                case SerializerType.PassThrough:
                case SerializerType.AsString:
                    // Both go through NullableParser, so AsString text is converted back to the
                    // property's type rather than kept as a string.
                    property.SetValue(entity, NullableParser(propertyValue, property), null);
                    break;
                case SerializerType.AsEnum:
                    if (rules == null || !rules.EnumSerializationRules.ContainsKey(property.Name))
                    {
                        throw new InvalidOperationException("Missing deserialization rules.");
                    }

                    // Item2 returns the int for the text, and that int is stored directly into the
                    // property.
                    var intValue = rules.EnumSerializationRules[property.Name].Item2(propertyValue);
                    property.SetValue(entity, intValue, null);
                    break;
            }
        }

        // ReSharper disable once ReturnTypeCanBeEnumerable.Local
        private static List<KeyValuePair<PropertyInfo, ISerializerAttribute>> MergePropertyConfig(IEnumerable<KeyValuePair<PropertyInfo, ISerializerAttribute>> config, SerializerRules rules, Type entityType)
        {
            // Returns the merged list for entityType from rules.CachedRules when one is present.
            // Only the first call for a type combines config with PropertySerializationRules, so
            // the cached result ignores later changes to those rules or to config.
            List<KeyValuePair<PropertyInfo, ISerializerAttribute>> mergedConfig;
            if (rules.CachedRules == null || !rules.CachedRules.TryGetValue(entityType, out mergedConfig))
            {
                mergedConfig = new List<KeyValuePair<PropertyInfo, ISerializerAttribute>>(config);

                rules.PropertySerializationRules.ForEach(r => // for each SerializationRule
                {
                    // Rules are matched to existing entries by Position. On a clash, the rule
                    // replaces the entry only when the rule has HasPriority and the entry does
                    // not; otherwise the rule is dropped. For example, an attribute at Position 4
                    // without HasPriority is replaced by a HasPriority rule at 4, but is kept
                    // against a rule at 4 that lacks the flag. A rule at an unused Position is
                    // appended. Replacements and additions carry a null PropertyInfo key.
                    if (mergedConfig.Any(c => c.Value.Position == r.Position))
                    {
                        var pair = mergedConfig.First(c => c.Value.Position == r.Position);
                        if (!pair.Value.SerializerOverride.HasFlag(SerializerType.HasPriority) && r.SerializerOverride.HasFlag(SerializerType.HasPriority))
                        {
                            mergedConfig.Remove(pair);
                            mergedConfig.Add(new KeyValuePair<PropertyInfo, ISerializerAttribute>(null, r));
                        }
                    }
                    else
                    {
                        mergedConfig.Add(new KeyValuePair<PropertyInfo, ISerializerAttribute>(null, r));
                    }
                });

                // Replacements and additions were appended at the end, so the list is sorted by
                // Position again before it is cached.
                mergedConfig = mergedConfig.OrderBy(c => c.Value.Position).ToList();

                rules.CachedRules = rules.CachedRules ?? new Dictionary<Type, List<KeyValuePair<PropertyInfo, ISerializerAttribute>>>();
                rules.CachedRules.Add(entityType, mergedConfig);
            }

            return mergedConfig;
        }

        /// <summary>
        /// Turns element text into a value of the property's type. It truncates to any recorded
        /// MaxLength, returns null for blank text on Nullable&lt;T&gt; properties, reads bool from
        /// integer text, parses Guid, and converts the rest with Convert.ChangeType.
        /// </summary>
        private static object NullableParser(string value, PropertyInfo property)
        {
            // private field containing the max length for strings declared with MaxLengthAttribute
            int length;
            // With a MaxLength of 5, "ABCDEFG" becomes "ABCDE" before conversion.
            if (LengthConstrainCache.TryGetValue(property, out length) && value != null && value.Length > length)
            {
                value = value.Substring(0, length);
            }

            var convertableType = property.PropertyType;
            if (convertableType.IsGenericType && convertableType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                // Blank or whitespace text means null only for Nullable<T>; for a non-nullable int
                // the same text reaches Convert.ChangeType and throws FormatException.
                if (string.IsNullOrWhiteSpace(value))
                {
                    return null;
                }

                convertableType = ConverterMap[convertableType].UnderlyingType;
            }

            if (convertableType == typeof(bool))
            {
                int intVal;
                // Integer text maps to true only when it equals 1; other text such as "True" falls
                // through to Convert.ChangeType.
                if (int.TryParse(value, out intVal))
                {
                    return intVal == 1;
                }
            }

            if (convertableType == typeof(Guid))
            {
                // Guid is handled separately because Convert.ChangeType can't turn a string into a
                // Guid; Guid.Parse throws on null or malformed text.
                return Guid.Parse(value);
            }

            // Invariant culture makes numbers and dates parse the same under any thread culture;
            // for example, "1.5" always reads as one and a half.
            return Convert.ChangeType(value, convertableType, CultureInfo.InvariantCulture);
        }
    }

    #endregion
}
// ReSharper restore ReturnValueOfPureMethodIsNotUsed
// ReSharper restore PossibleInvalidOperationException
// ReSharper restore PossibleInvalidCastExceptionInForeachLoop
// ReSharper restore RedundantCast
