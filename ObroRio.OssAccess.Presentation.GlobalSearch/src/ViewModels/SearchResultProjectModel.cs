namespace ObroRio.OssAccess.Presentation.GlobalSearch.ViewModels;

/// <summary>
/// A project in the search results with its sites; Count is the number of matches under it.
/// </summary>
public record SearchResultProjectModel(
    int Id,
    string Name,
    string SearchStamp,
    string RemainingStamp,
    bool Active,
    List<SearchResultSiteModel> Sites)
{
    public int Count { get; set; }
}
