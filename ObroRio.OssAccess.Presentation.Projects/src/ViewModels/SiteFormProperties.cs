/*
 * Form model for a site, with every value stored through the base ViewModel's GetValue and
 * SetValue.
 */
namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

using System.IO;
using Domain.Core.ValueObjects;

using Common.ViewModels;

public class SiteFormProperties : ViewModel
{
    public string Title
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public int SiteId
    {
        get => GetValue<int>();
        set => SetValue(value);
    }

    public Image Image
    {
        get => GetValue<Image>();
        set => SetValue(value);
    }

    public FileInfo FileInfo
    {
        get => GetValue<FileInfo>();

        set => SetValue(value);
    }

    /// <summary>
    /// Path view of FileInfo. Setting null or empty clears the file, any other path creates a new
    /// FileInfo, and reading returns its full path.
    /// </summary>
    public string? FilePath
    {
        get => FileInfo?.FullName;
        set => FileInfo = string.IsNullOrEmpty(value) ? null : new FileInfo(value);
    }
}
