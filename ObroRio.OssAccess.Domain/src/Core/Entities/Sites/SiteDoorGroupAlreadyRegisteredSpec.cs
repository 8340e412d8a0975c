/*
 * True when an Id appears more than once among the site's door groups, as with Ids 4, 4 and 9.
 */
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace ObroRio.OssAccess.Domain.Core.Entities.Sites
{
    public class SiteDoorGroupAlreadyRegisteredSpec : SpecificationBase<Site>
    {
        public override Expression<Func<Site, bool>> SpecExpression
        {
            get { return site => site.DoorGroups.GroupBy(value => value.Id).Any(group => group.Count() > 1); }
        }
    }
}
