/*
 * XML deserialisation helpers that build a new XmlSerializer for T on each call and read from a
 * stream, from an XElement through its reader, or from a file path. The result is cast to T and
 * may be null.
 */
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace ObroRio.OssAccess.Core.Xml;

public static class DataTransformation
{
    public static T? Deserialize<T>(this Stream fileStream)
        where T : class, new()
    {
        return DeserializeStream<T>(fileStream);
    }

    public static T? Deserialize<T>(this XElement xElement)
        where T : class, new()
    {
        return DeserializeStream<T>(xElement.CreateReader());
    }

    public static T? Deserialize<T>(string filename)
        where T : class, new()
    {
        // FileMode.Open throws if the file is missing. This stream is disposed after reading,
        // whereas the Stream overload leaves the caller's stream open.
        using var fileStream = new FileStream(filename, FileMode.Open);
        return DeserializeStream<T>(fileStream);
    }

    private static T? DeserializeStream<T>(Stream stream)
    {
        var serializer = new XmlSerializer(typeof(T));
        return (T?) serializer.Deserialize(stream);
    }

    private static T? DeserializeStream<T>(XmlReader reader)
    {
        var serializer = new XmlSerializer(typeof(T));
        return (T?) serializer.Deserialize(reader);
    }
}
