/*
 * Visible only when every wrapped filter says visible. Evaluation stops at the first false, and
 * with no filters All returns true.
 */
using System.Linq;

namespace ObroRio.EasyAccess.Presentation.Common.Navigation.Filter
{
    public class AndNavigationFilter : INavigationFilter
    {
        private readonly INavigationFilter[] navigationFilters;

        public AndNavigationFilter(params INavigationFilter[] navigationFilters)
        {
            this.navigationFilters = navigationFilters;
        }

        public bool CheckVisible(INavigationFilterContext context)
        {
            return this.navigationFilters.All(f => f.CheckVisible(context));
        }
    }
}
