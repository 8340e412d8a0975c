/*
 * Pairs lazily created region content with optional parameters passed alongside it.
 */
namespace ObroRio.OssAccess.Core.Modularity;

public record RegionContentItem(Lazy<object?> Item,
                                Dictionary<string, object?>? Parameters = null);
