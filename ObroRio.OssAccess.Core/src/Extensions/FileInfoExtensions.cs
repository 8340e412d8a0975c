using Microsoft.AspNetCore.StaticFiles;

namespace ObroRio.OssAccess.Core.Extensions;

public static class FileInfoExtensions
{
    public static async Task<byte[]> LoadFileData(this FileInfo fileInfo)
    {
        // Reads the whole file into memory.
        await using FileStream stream = fileInfo.OpenRead();
        using var ms = new MemoryStream();
        await stream.CopyToAsync(ms);
        return ms.ToArray();
    }

    public static string? GetContentType(this FileInfo fileInfo)
    {
        if (fileInfo == null)
            return null;

        var provider = new FileExtensionContentTypeProvider();

        // Looks up the type only from the file name's extension, without reading the file's
        // content.
        if (!provider.TryGetContentType(fileInfo.FullName, out string? contentType))
            // "application/octet-stream" is the MIME type that is used for binary file types when 
            // the specific file type is unknown.
            contentType = "application/octet-stream";

        return contentType;
    }
}
