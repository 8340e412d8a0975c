/*
 * Visible only when context.ViewName is one of the given names. The comparison is ordinal and
 * case-sensitive, and an empty list hides everything.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Navigation.Filter
{
    using System.Linq;

    public class ViewNameNavigationFilter : INavigationFilter
    {
        private readonly string[] viewNames;

        public ViewNameNavigationFilter(params string[] viewNames)
        {
            this.viewNames = viewNames;
        }

        public bool CheckVisible(INavigationFilterContext context)
        {
            return this.viewNames.Contains(context.ViewName);
        }
    }
}
