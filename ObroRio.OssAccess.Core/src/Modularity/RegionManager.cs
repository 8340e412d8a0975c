/*
 * Maps region names to ordered lists of content, each held in a Lazy so a view is built only when
 * its Value is first read. Both registration overloads create the list on first use of a name and
 * then append to it, so duplicates are kept. Reading an unregistered region through the indexer
 * throws KeyNotFoundException; ContainsRegion can check first and also accepts null.
 */
namespace ObroRio.OssAccess.Core.Modularity;

public class RegionManager : IRegionManager
{
    private readonly Dictionary<string, List<RegionContentItem>>
        regions = new();

    public IEnumerable<RegionContentItem> this[string region] => regions[region];

    public bool ContainsRegion(string region)
    {
        return region != null && regions.ContainsKey(region);
    }

    public void RegisterViewWithRegion(string regionName,
                                       Type target,
                                       Dictionary<string, object?>? parameters)
    {
        if (!regions.ContainsKey(regionName))
            regions[regionName] = new();

        regions[regionName].Add(new(new(() => CreateInstance(target)), parameters));
    }

    public void RegisterViewWithRegion(string regionName,
                                       Func<object?> getContentDelegate)
    {
        if (!regions.ContainsKey(regionName))
            regions[regionName] = new();

        regions[regionName].Add(new(new(getContentDelegate), null));
    }

    protected virtual object? CreateInstance(Type type)
    {
        // Activator requires a public parameterless constructor; because the method is virtual, a
        // subclass can override it to create instances differently.
        var result = Activator.CreateInstance(type);

        if (result == null)
            throw new Exception($"The Type {type} has not been registered");

        return result;
    }
}
