using ObroRio.OssAccess.Presentation.Common.ViewModels;

namespace ObroRio.OssAccess.Presentation.GlobalSearch.ViewModels;

/// <summary>
/// A site in the search results: its card and the cards of its components found.
/// </summary>
public record SearchResultSiteModel(int Id, CardSiteModel SiteCard, List<SearchResultComponentModel> ComponentCards);
