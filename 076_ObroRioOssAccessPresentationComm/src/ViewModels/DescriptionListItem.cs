namespace ObroRio.OssAccess.Presentation.Common.ViewModels;

/// <summary>
/// Title and Value may both be null.
/// </summary>
public record DescriptionListItem(
  string? Title,
  IEnumerable<IDescriptionListItemValue>? Value)
  : IDescriptionListItem<IDescriptionListItemValue>;
