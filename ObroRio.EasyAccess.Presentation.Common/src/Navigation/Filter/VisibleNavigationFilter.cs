/*
 * Returns true for every context, so items using it are never hidden.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Navigation.Filter
{
    public class VisibleNavigationFilter : INavigationFilter
    {
        public bool CheckVisible(INavigationFilterContext context)
        {
            return true;
        }
    }
}
