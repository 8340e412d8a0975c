using ObroRio.OssAccess.Presentation.Common.ViewModels;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

/// <summary>
/// Builds description list entries from a title and its values.
/// </summary>
public static class DynamicDescriptionConverter
{
    /// <summary>
    /// One title with one value.
    /// </summary>
    public static DescriptionListItem SingleLine(string title, string? value) => new(title, value);

    /// <summary>
    /// One title with two values, the second one under its own label, e.g. a date and its time:
    /// "05.03.2024" and "Time 14:07".
    /// </summary>
    public static DescriptionListItem Pair(string title, string? value, string secondTitle, string? secondValue) =>
        new(title, new[] { new DescriptionListItemValue(value), new DescriptionListItemValue($"{secondTitle} {secondValue}") });
}
