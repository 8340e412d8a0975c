/*
 * Matches another site in the same project that already uses the same OssSiteId. The site's own Id
 * is excluded so that it never matches itself. Example: with project 3, OssSiteId 12 and siteId 5,
 * site 7 with those values matches, but site 5 does not.
 */
using System;
using System.Linq.Expressions;

namespace ObroRio.OssAccess.Domain.Core.Entities.Sites
{
    public class SiteAlreadyRegisteredSpec : SpecificationBase<Site>
    {
        private readonly int projectId;
        private readonly int ossSiteId;
        private readonly int siteId;

        public SiteAlreadyRegisteredSpec(int projectId, int siteId, int ossSiteId)
        {
            this.projectId = projectId;
            this.ossSiteId = ossSiteId;
            this.siteId = siteId;
        }

        public override Expression<Func<Site, bool>> SpecExpression
        {
            get
            {
                return site =>
                    site.ProjectId == projectId &&
                    site.OssSiteId == ossSiteId &&
                    site.Id != siteId;
            }
        }
    }
}
