/*
 * Visible when no philosophies were given or when context.Philosophy is among them. For example, a
 * filter built with no arguments shows in every philosophy.
 */
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Presentation.Common.Navigation.Filter
{
    public class PhilosophyNavigationFilter : INavigationFilter
    {
        private readonly Philosophy[] philosophies;

        public PhilosophyNavigationFilter(params Philosophy[] philosophies)
        {
            this.philosophies = philosophies;
        }

        public bool CheckVisible(INavigationFilterContext context)
        {
            return this.philosophies.Length == 0 || this.philosophies.Contains(context.Philosophy);
        }
    }
}
