/*
 * Matches components for a free-text search by site, serial number, type name, door id or name,
 * all case-insensitive. The component types and the site ids are resolved once in the constructor,
 * so the expression only tests list membership and substrings. An empty or null search string
 * matches nothing.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Components;

using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using System.Linq.Expressions;

public class ComponentGlobalSearchSpec : SpecificationBase<Component>
{
    private readonly string searchString;
    private readonly ISiteService siteService;
    private readonly List<ComponentType> componentTypes;
    private readonly List<int> siteIdKeys;

    public ComponentGlobalSearchSpec(string searchString, ISiteService siteService)
    {
        this.searchString = searchString;
        this.siteService = siteService;
        // Both lists depend on searchString and siteService, so these two fields must be assigned
        // first. The lists are fixed for the life of the spec, so a later site change is not
        // reflected.
        this.componentTypes = this.GetComponentTypesFromSearchString();
        this.siteIdKeys = this.GetSitedIdsFromOssSiteIdSearch();
    }

    /// <summary>
    /// The door id is compared as text, so a search for "12" also matches doors 112 and 120.
    /// </summary>
    public override Expression<Func<Component, bool>> SpecExpression => component =>
        searchString != null &&
        searchString.Length > 0 &&
        (
            siteIdKeys.Contains(component.SiteId) ||
            (component.SerialNumber != null && component.SerialNumber.Contains(searchString, StringComparison.OrdinalIgnoreCase)) ||
            (componentTypes.Count > 0 && componentTypes.Contains(component.ComponentType)) ||
            component.DoorId.ToString().Contains(searchString, StringComparison.OrdinalIgnoreCase) ||
            (component.Name != null && component.Name.Contains(searchString, StringComparison.OrdinalIgnoreCase))
        );

    private List<ComponentType> GetComponentTypesFromSearchString()
    {
        var componentTypes = new List<ComponentType>();
        foreach (ComponentType componentType in Enum.GetValues(typeof(ComponentType)))
        {
            // For "reader", this matches every type whose name contains it: ReaderPress,
            // ReaderCompact, ReaderSecurity, ReaderSecurityAntenna and Reader.
            if (searchString != null && Enum.GetName(typeof(ComponentType), componentType).Contains(searchString, StringComparison.OrdinalIgnoreCase))
            {
                componentTypes.Add(componentType);
            }
        }
        return componentTypes;
    }

    private List<int> GetSitedIdsFromOssSiteIdSearch()
    {
        var siteIds = new List<int>();
        // This calls the site service's Find with eagerLoading false, because only the ids are
        // needed.
        foreach (var site in this.siteService.Find(new SiteGlobalSearchSpec(searchString, true), false))
        {
            siteIds.Add(site.Id);
        }
        return siteIds;
    }
}
