using ObroRio.OssAccess.Presentation.Common.ViewModels;

namespace ObroRio.OssAccess.Presentation.GlobalSearch.ViewModels;

/// <summary>
/// A component in the search results: its card.
/// </summary>
public record SearchResultComponentModel(int Id, CardComponentModel ComponentCard);
