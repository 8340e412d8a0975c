using ObroRio.EasyAccess.Presentation.Common.Navigation.Filter;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>Indicates that an object depends on navigation filtering of some views.</summary>
    /// <remarks>This interface is used to avoid direct coupling of mode-less ViewModel to a rather "infrastructural" service.</remarks>
    public interface INavigationVisibilityAware
    {
        /// <summary>Contains cached result of the actual checking (asking the NavigationService).</summary>
        bool IsVisible { get; }

        /// <summary>Triggers recalculation of the <c>IsVisible</c> property.</summary>
        /// <param name="context">Context of a filter of navigation service.</param>
        void UpdateVisibility(INavigationFilterContext context);
    }
}
