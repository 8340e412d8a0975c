/*
 * Matches sites against a search string. The constructor picks one of two matches and keeps it for
 * the instance: OssSiteId only, or name or OssSiteId. An empty search string never matches.
 */
using System;
using System.Linq.Expressions;

namespace ObroRio.OssAccess.Domain.Core.Entities.Sites
{
    public class SiteGlobalSearchSpec : SpecificationBase<Site>
    {
        #region Fields
        private readonly string searchString;
        #endregion

        #region Constructors

        public SiteGlobalSearchSpec(string searchString, bool siteIdMatchOnly = false)
        {
            this.searchString = searchString;

            if (siteIdMatchOnly)
            {
                SpecExpression = SimpleExpression;
            }
            else
            {
                SpecExpression = ComplexExpression;
            }
        }
        #endregion

        #region Properties

        public override Expression<Func<Site, bool>> SpecExpression { get;  }

        /// <summary>
        /// The name is compared without regard to case, and the id is compared as its decimal text.
        /// So "12" matches OssSiteId 3120 and also a site named "Hall 12".
        /// </summary>
        private Expression<Func<Site, bool>> ComplexExpression =>
            site =>
                (searchString.Length > 0) &&
                (
                    (site.Name != null && site.Name.Contains(searchString, StringComparison.OrdinalIgnoreCase)) ||
                    (site.OssSiteId.ToString().Contains(searchString))
                );

        private Expression<Func<Site, bool>> SimpleExpression =>
            site =>
                (searchString.Length > 0) &&
                (
                    (site.OssSiteId.ToString().Contains(searchString))
                );
        #endregion
    }
}
