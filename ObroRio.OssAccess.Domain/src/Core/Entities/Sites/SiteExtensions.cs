/*
 * Offers the initialized-component and door-group-synchronized checks as extension methods on
 * Site. Each call builds a new spec, so a compiled expression is never reused between calls.
 */
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using System.Collections.Generic;
using System.Linq;

namespace ObroRio.OssAccess.Domain.Core.Entities.Sites
{
    public static class SiteExtensions
    {
        public static IEnumerable<Component> GetInitializedComponents(this Site site)
        {
            return site.Components.Where(new ComponentInitializedSpec().IsSatisfiedBy);
        }

        public static bool DoorGroupAlreadySynchronized(this Site site, int doorGroupId)
        {
            return (new SiteDoorGroupAlreadySyncSpec(doorGroupId)).IsSatisfiedBy(site);
        }
    }
}
