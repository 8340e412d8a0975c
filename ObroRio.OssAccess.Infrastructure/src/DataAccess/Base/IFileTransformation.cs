/*
 * Contract for reading an XML file path or stream into a T.
 */
namespace ObroRio.OssAccess.Infrastructure.DataAccess.Base;

public interface IFileTransformation
{
    T? XmlToObject<T>(string xmlFileNamePath)
        where T : class, new();

    T? XmlToObject<T>(Stream fs)
        where T : class, new();
}
