/*
 * Immutable value record tying an image's path, content type and source together.
 */
namespace ObroRio.OssAccess.Domain.Core.ValueObjects
{
    public record Image(string ImagePath, string ContentType, ImageSource ImageSource);
}
