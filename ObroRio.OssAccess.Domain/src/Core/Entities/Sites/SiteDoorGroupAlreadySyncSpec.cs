/*
 * True when at least one of the site's components lists the given door group id and also has a
 * non-null LastInit. A site with no components never matches.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace ObroRio.OssAccess.Domain.Core.Entities.Sites
{
    public class SiteDoorGroupAlreadySyncSpec : SpecificationBase<Site>
    {
        private readonly int doorGroupId;

        public SiteDoorGroupAlreadySyncSpec(int doorGroupId)
        {
            this.doorGroupId = doorGroupId;
        }

        public override Expression<Func<Site, bool>> SpecExpression
        {
            get
            {
                return site => site.Components
                    .Where(a => a.DoorGroups.Contains(doorGroupId) && a.LastInit != null).Any();
            }
        }
    }
}
