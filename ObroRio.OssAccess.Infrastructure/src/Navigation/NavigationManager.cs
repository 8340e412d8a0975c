/*
 * Wraps the framework's navigation manager, forwarding the event, URI and location-changing
 * handlers to it, while routing NavigateToAsync through a pending-edits check. When the edit form
 * service reports true, the navigation is cancelled and false is returned. Back navigation runs
 * through browser history via JavaScript interop.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using ObroRio.OssAccess.Infrastructure.Services;

namespace ObroRio.OssAccess.Infrastructure.Navigation;

public class NavigationManager : Microsoft.AspNetCore.Components.NavigationManager, INavigationManager
{
    private readonly Microsoft.AspNetCore.Components.NavigationManager baseNavigationManager;
    private readonly IEditFormService editFormService;
    private readonly IJSRuntime jSRuntime;

    public NavigationManager(
        Microsoft.AspNetCore.Components.NavigationManager baseNavigationManager,
        IEditFormService editFormService,
        IJSRuntime jSRuntime)
    {
        this.baseNavigationManager = baseNavigationManager;
        this.editFormService = editFormService;
        this.jSRuntime = jSRuntime;

        // Initialize must run before the inherited members can be used; it copies the wrapped
        // manager's base and current URI.
        this.Initialize(this.baseNavigationManager.BaseUri, this.baseNavigationManager.Uri);
    }

    public new event EventHandler<LocationChangedEventArgs> LocationChanged
    {
        add => this.baseNavigationManager.LocationChanged += value;
        remove => this.baseNavigationManager.LocationChanged -= value;
    }

    /// <summary>
    /// Yields the URI relative to the base: with base B and current URI B + "projects/3" it returns
    /// "projects/3". Replace removes every occurrence of the base text.
    /// </summary>
    public new string Uri => this.baseNavigationManager.Uri.Replace(this.baseNavigationManager.BaseUri, String.Empty);

    public async Task NavigateBackAsync() => await this.jSRuntime.InvokeVoidAsync("history.back");

    public async Task<bool> NavigateToAsync(string uri, bool forceLoad)
    {
        if (await this.editFormService.HandlePendingEditsAsync())
        {
            return false;
        }

        this.NavigateToCore(uri, forceLoad);
        return true;
    }

    /// <summary>
    /// Forces a full reload of the current relative URI and skips the pending-edits check that
    /// NavigateToAsync applies.
    /// </summary>
    public void Refresh() => this.NavigateToCore(this.Uri, true);

    public new IDisposable RegisterLocationChangingHandler(Func<LocationChangingContext, ValueTask> locationChangingHandler)
    {
        return this.baseNavigationManager.RegisterLocationChangingHandler(locationChangingHandler);
    }

    protected override void NavigateToCore(string uri, bool forceLoad)
    {
        this.baseNavigationManager.NavigateTo(uri, forceLoad);
    }
}
