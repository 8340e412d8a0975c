namespace ObroRio.EasyAccess.Presentation.Common.Navigation.Filter
{
    /// <summary>Filters visibility of the navigation item.</summary>
    public interface INavigationFilter
    {
        /// <summary>Checks the visibility of an navigation item.</summary>
        /// <param name="context">Provides context for the filter.</param>
        /// <returns><c>True</c> if the item should be visible; otherwise <c>false</c>.</returns>
        bool CheckVisible(INavigationFilterContext context);
    }
}
