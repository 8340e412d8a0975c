using System;
using System.Collections.Generic;

namespace ObroRio.OssAccess.Core.Modularity;

/// <summary>
/// This service exposes all the functionality needed to create and configure <see cref="IRegion"/> instances.
/// </summary>
public interface IRegionManager
{
    /// <summary>
    /// Gets the list of content from a region.
    /// </summary>
    /// <param name="region"></param>
    /// <returns></returns>
    IEnumerable<RegionContentItem> this[string region] { get; }

    /// <summary>
    /// Determines if a region named <paramref name="region"/> exists or not.
    /// </summary>
    /// <param name="region"></param>
    bool ContainsRegion(string region);

    /// <summary>
    /// Registers the type of a view to be used in a named region.
    /// The associated region has de responsibility of showing the view created.
    /// </summary>
    /// <param name="regionName">The name of the region which content will be models.</param>
    /// <param name="target">The type of the view the <paramref name="regionName"/> will host.</param>
    /// <param name="parameters">Optional dictionary of parameters to be passed to the view constructor</param>
    void RegisterViewWithRegion(string regionName, Type target, Dictionary<string, object> parameters = null);

    /// <summary>
    /// Registers a delegate that will be used to get the view for the region.
    /// The associated <see cref="IRegion"/> has the responsibility of showing the view returned by the delegate.
    /// </summary>
    /// <param name="regionName">The name of the region which content will be models.</param>
    /// <param name="getContentDelegate">A delegate that returns the view that will be displayed in the region.</param>
    void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);
}
