/*
 * Helpers that walk a project's sites to its components and split a Legic stamp into a search part
 * and a remaining part. They also build the project's identifier according to Mode. A null stamp
 * yields null from GetFullStamp and GetSearchStamp, and an empty string from
 * GetRemainingSearchStamp.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Projects;

using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Devices.Models;

public static class ProjectExtensions
{
    /// <summary>
    /// The enumeration is deferred, so it reflects Sites and LastInit at the time it is iterated.
    /// </summary>
    public static IEnumerable<Component> GetInitializedComponents(this Project project)
    {
        return project.Sites
            .SelectMany(a => a.Components
                .Where(new ComponentInitializedSpec().IsSatisfiedBy));
    }

    public static IEnumerable<Component> GetComponents(this Project project)
    {
        return project.Sites.SelectMany(a => a.Components);
    }
    
    public static string GetFullStamp(this string stamp)
    {
        return stamp?.PadRight(ApplicationInformation.LegicLaunchDataLength * 2, '0');
    }

    public static string GetSearchStamp(this string stamp, int? length)
    {
        var result = stamp.GetFullStamp();

        // A null, zero or negative length, or a padded stamp shorter than length*2, returns the
        // whole padded stamp. For example, "AB" with length 2 becomes "AB00", followed by the
        // padding that is cut off.
        if (length != null && length > 0 && result?.Length >= length * 2)
        {
            result = result.Substring(0, length.Value * 2);
        }

        return result;
    }

    public static string GetRemainingSearchStamp(this string stamp, int? length)
    {
        var fullStamp = stamp.GetFullStamp();
        var searchStamp = stamp.GetSearchStamp(length) ?? string.Empty;

        if (!(stamp.GetFullStamp()?.Length > 0))
        {
            return string.Empty;
        }

        // When GetSearchStamp returned the whole stamp, the start index equals the length, so the
        // result is empty.
        return fullStamp?.Substring(
            searchStamp.Length, fullStamp.Length - searchStamp.Length);
    }

    public static Identifier GetIdentifier(this Project project)
    {
        // For a Legic project the identifier has no key. A null stamp or AID becomes an empty
        // identity.
        var identity = (project.Mode == MediumTechnology.Legic ? project.Stamp : project.Aid) ?? string.Empty;
        var key = project.Mode == MediumTechnology.Legic ? null : project.DesFireKey;
        
        return new (identity, key);
    }
}
