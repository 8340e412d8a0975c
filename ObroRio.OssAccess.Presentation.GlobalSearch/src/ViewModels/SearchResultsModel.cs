namespace ObroRio.OssAccess.Presentation.GlobalSearch.ViewModels;

/// <summary>
/// The results of one search: the projects found, directly or as parents of a site or component,
/// and the number of matches.
/// </summary>
public record SearchResultsModel(List<SearchResultProjectModel> SearchResultProjects)
{
    public int TotalCount { get; set; }
}
