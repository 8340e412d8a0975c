/*
 * Loads SVG markup and base64-encoded images for the UI. Paths are resolved against the configured
 * host.ContentRootPath, or used as given when that key is missing, and images can also come from
 * IFileStorageService. Failures are not thrown to callers: SVG loading returns an error message as
 * markup, and image loading logs the error and returns null.
 */
using ObroRio.OssAccess.Domain.Core.Entities.FileStorage;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.UI.Duotones;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace ObroRio.OssAccess.UI.Duotones;

internal class Utility
{
    private readonly IConfiguration configuration;
    private readonly IFileStorageService fileStorage;
    private readonly ILogger<Utility> logger;

    public Utility(IConfiguration configuration, IFileStorageService fileStorage, ILogger<Utility> logger)
    {
        this.configuration = configuration;
        this.fileStorage = fileStorage;
        this.logger = logger;
    }

    /// <summary>
    /// For example, passing check reads Path.Combine(Icons.IconPath, "check.svg") under the content
    /// root.
    /// </summary>
    public MarkupString LoadSVGIcon(string file)
    {
        return LoadSVGFromPath(Path.Combine(Icons.IconPath, file + ".svg"));
    }

    public MarkupString LoadSVGImage(string file)
    {
        return LoadSVGFromPath(Path.Combine(Icons.ImagePath, file + ".svg"));
    }

    /// <summary>
    /// Path.Combine returns path unchanged when it is rooted, so absolute paths bypass the content
    /// root.
    /// </summary>
    public MarkupString LoadSVGFromPath(string path)
    {
        if (path == null) {
            return new MarkupString("file path is null!");
        }
        var fullPath = Path.Combine(configuration["host.ContentRootPath"] ?? string.Empty, path);
        if (!File.Exists(fullPath)) {
            return new MarkupString("file path " + fullPath + " not found!");
        }

        return (MarkupString)File.ReadAllText(Path.Combine(configuration["host.ContentRootPath"] ?? string.Empty, path));
    }

    /// <summary>
    /// Returns null for a null file, a missing storage entry or a caught error. A null imageSource
    /// reaches the throwing arm, which is caught and logged here.
    /// </summary>
    public string? LoadImage(string? file, ImageSource? imageSource = ImageSource.FileStorage)
    {
        if (file != null) {
            try {
                var data = imageSource switch {
                    ImageSource.FileStorage => fileStorage.Get(file)?.Data,
                    ImageSource.File => File.ReadAllBytes(Path.Combine(configuration["host.ContentRootPath"] ?? string.Empty, file)),
                    _ => throw new ArgumentOutOfRangeException(nameof(imageSource), imageSource, null)
                };

                if (data != null) {
                    return Convert.ToBase64String(data);
                }
            } catch (Exception ex) {
                logger.LogError(ex, "Error on LoadImage");
            }
        }

        return null;
    }
}
