/*
 * Generic shortcut for registering a view type with a region; it forwards typeof(T) and the
 * optional parameters to the IRegionManager overload.
 */
using ObroRio.OssAccess.Core.Modularity;

namespace ObroRio.OssAccess.Core.Extensions;

public static class RegionManagerExtension
{
    public static void RegisterViewWithRegion<T>(this IRegionManager regionManager,
                                                 string              regionName,
                                                 Dictionary<string, object?>? parameters = null) where T : class, new()
    {
        regionManager.RegisterViewWithRegion(regionName, typeof(T), parameters);
    }
}
