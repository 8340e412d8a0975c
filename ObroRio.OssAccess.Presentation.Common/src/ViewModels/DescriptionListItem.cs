namespace ObroRio.OssAccess.Presentation.Common.ViewModels;

/// <summary>
/// Title and Value may both be null.
/// </summary>
public record DescriptionListItem(
  string? Title,
  IEnumerable<IDescriptionListItemValue>? Value)
  : IDescriptionListItem<IDescriptionListItemValue>
{
  /// <summary>
  /// A title with one plain value, the form the detail views write.
  /// </summary>
  public DescriptionListItem(string? title, string? value)
    : this(title, [new DescriptionListItemValue(value)])
  {
  }
}
