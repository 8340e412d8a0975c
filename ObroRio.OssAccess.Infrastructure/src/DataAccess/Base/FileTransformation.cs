/*
 * Turns an XML source, given as a file path or an open stream, into an object of type T by loading
 * it through the injected element crypto and deserializing the result. Any exception from loading
 * or deserializing is logged at error level and swallowed, so callers get null rather than an
 * exception.
 */
using Microsoft.Extensions.Logging;
using ObroRio.Common.Cryptography;
using ObroRio.OssAccess.Core.Xml;

namespace ObroRio.OssAccess.Infrastructure.DataAccess.Base;

public sealed class FileTransformation : IFileTransformation
{
    private readonly ILogger logger;
    private readonly IElementCrypto elementCrypto;

    public FileTransformation(ILogger<FileTransformation> logger, IElementCrypto elementCrypto)
    {
        this.logger = logger;
        this.elementCrypto = elementCrypto;
    }

    public T? XmlToObject<T>(string xmlFileNamePath)
        where T : class, new()
    {
        try
        {
            return this.elementCrypto.Load(xmlFileNamePath).Deserialize<T>();
        }
        catch (Exception e)
        {
            this.logger.LogError(e, "Couldn't deserialize object");
        }

        // Reached only when the try block threw.
        return null;
    }

    public T? XmlToObject<T>(Stream fs)
        where T : class, new()
    {
        try
        {
            return this.elementCrypto.Load(fs).Deserialize<T>();
        }
        catch (Exception e)
        {
            this.logger.LogError(e, "Couldn't deserialize object");
        }

        return null;
    }
}
