/*
 * Contract for navigation: the current URI, location change notifications and interception,
 * navigating to a URI or back, and refreshing.
 */
using Microsoft.AspNetCore.Components.Routing;

namespace ObroRio.OssAccess.Infrastructure.Navigation;

public interface INavigationManager
{
    event EventHandler<LocationChangedEventArgs> LocationChanged;

    string Uri { get; }

    Task<bool> NavigateToAsync(string uri, bool forceLoad = false);

    Task NavigateBackAsync();

    void Refresh();

    IDisposable RegisterLocationChangingHandler(Func<LocationChangingContext, ValueTask> locationChangingHandler);
}
