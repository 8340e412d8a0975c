using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Extensions;

/// <summary>
/// Extension helpers that move objects between XmlSerializer form and LINQ to XML elements.
/// </summary>
internal static class XmlSerialization
{
    private static readonly ConcurrentDictionary<(Type, string?, string?, string?, bool, bool, string?), XmlSerializer> RootSerializers = new();

    private static XmlSerializer GetRootSerializer(Type type, XmlRootAttribute? root, string? defaultNamespace) =>
        RootSerializers.GetOrAdd(
            (type, root?.ElementName, root?.Namespace, root?.DataType, root?.IsNullable ?? false, root != null, defaultNamespace),
            _ => new XmlSerializer(type, overrides: null, extraTypes: null, root, defaultNamespace));

    /// <summary>
    /// Deserialize an XML element into typed object.
    /// </summary>
    /// <typeparam name="T">Type of object to deserialize <paramref name="xElement"/> into.</typeparam>
    /// <param name="xElement">Element to deserialize.</param>
    /// <param name="defaultNamespace">Default namespace for unqualified elements.</param>
    /// <returns>Instance of type <paramref name="T"/> containing <paramref name="xElement"/> contents.</returns>
    public static T FromXElement<T>(this XElement xElement, string? defaultNamespace = null)
    {
        // Unqualified elements in the input are read as belonging to defaultNamespace; null leaves
        // them in no namespace.
        var xmlSerializer = new XmlSerializer(typeof(T), overrides: null, extraTypes: null, root: null, defaultNamespace);
        // The reader starts at xElement, so the element itself is treated as the root to match
        // against T or the root override.
        return (T)xmlSerializer.Deserialize(xElement.CreateReader())!;
    }

    /// <summary>
    /// Deserialize an XML element into typed object.
    /// </summary>
    /// <typeparam name="T">Type of object to deserialize <paramref name="xElement"/> into.</typeparam>
    /// <param name="xElement">Element to deserialize.</param>
    /// <param name="root">Root element for deserialization.</param>
    /// <param name="defaultNamespace">Default namespace for unqualified elements.</param>
    /// <returns>Instance of type <paramref name="T"/> containing <paramref name="xElement"/> contents.</returns>
    public static T FromXElement<T>(this XElement xElement, XmlRootAttribute? root = null, string? defaultNamespace = null)
    {
        // A non-null root replaces the element name and namespace that T declares, so differently
        // named host elements can still map to T.
        var xmlSerializer = GetRootSerializer(typeof(T), root, defaultNamespace);
        return (T)xmlSerializer.Deserialize(xElement.CreateReader())!;
    }

    /// <summary>
    /// Serialize an object into an XML element.
    /// </summary>
    /// <typeparam name="T">Type to serialize.</typeparam>
    /// <param name="obj">Object to serialize.</param>
    /// <returns>
    /// An <see cref="XElement"/> containing the serialized object.
    /// </returns>
    public static XElement ToXElement<T>(this T obj)
    {
        using MemoryStream memoryStream = new();
        using TextWriter streamWriter = new StreamWriter(memoryStream);
        // The serializer is built per call with no overrides, so T's own attributes decide element
        // names.
        var xmlSerializer = new XmlSerializer(typeof(T));
        // A single empty prefix mapping stops the serializer from adding its default xsi and xsd
        // namespace declarations to the root.
        xmlSerializer.Serialize(streamWriter, obj, new XmlSerializerNamespaces(new XmlQualifiedName[] { XmlQualifiedName.Empty }));
        // The bytes are decoded as UTF-8 because a StreamWriter created without an encoding writes
        // UTF-8 without a byte order mark.
        return XElement.Parse(Encoding.UTF8.GetString(memoryStream.ToArray()));
    }
}
