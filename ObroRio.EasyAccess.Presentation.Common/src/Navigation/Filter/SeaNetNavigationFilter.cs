/*
 * Visibility follows context.IsSeaNet directly, with no other condition.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Navigation.Filter
{
    public class SeaNetNavigationFilter : INavigationFilter
    {
        public bool CheckVisible(INavigationFilterContext context)
        {
            return context.IsSeaNet;
        }
    }
}
