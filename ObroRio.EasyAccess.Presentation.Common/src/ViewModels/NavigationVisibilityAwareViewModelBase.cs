/*
 * Base for view models whose visibility depends on navigation filters. The constructor combines
 * the given filters into one AndNavigationFilter. UpdateVisibility evaluates that filter against a
 * context and stores the result in IsVisible, which only this class can set.
 */
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Presentation.Common.Navigation.Filter;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public abstract class NavigationVisibilityAwareViewModelBase : ViewModelBase, INavigationVisibilityAware
    {
        private readonly INavigationFilter filter;

        private string name;

        private bool isVisible;

        protected NavigationVisibilityAwareViewModelBase(params INavigationFilter[] filters)
        {
            this.filter = new AndNavigationFilter(filters);
        }

        public string Name
        {
            get { return this.name; }
            set { this.Set(() => this.Name, ref this.name, value); }
        }

        public bool IsVisible
        {
            get { return this.isVisible; }
            private set { this.Set(() => this.IsVisible, ref this.isVisible, value); }
        }

        /// <summary>
        /// IsVisible keeps its last value until this is called again.
        /// </summary>
        public virtual void UpdateVisibility(INavigationFilterContext context)
        {
            this.IsVisible = this.filter.CheckVisible(context);
        }
    }
}
