/*
 * Code-behind for the logo bar. executeNavigation first disconnects the component through the
 * peripheral controller. It then navigates to "/demo" when the view model reports the stamped
 * medium and the current URI is empty, and to the root otherwise.
 */
using Prism.Events;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using ObroRio.OssAccess.Presentation.StatusBar.ViewModels;
using Microsoft.AspNetCore.Components;

namespace ObroRio.OssAccess.Presentation.StatusBar.Views;

public partial class LogoBarView : MvvmViewBase<LogoBarViewModel>
{
    [Inject]
    private IPeripheralController peripheralController { get; set; } = null!;

    [Inject]
    private INavigationManager navigationManager { get; set; } = null!;

    private async void executeNavigation()
    {
        await peripheralController.DisconnectComponentAsync();
        // The flag is read only after the disconnect has completed.
        if (BindingContext.HasSeaSegment && navigationManager.Uri.Length == 0)
        {
            await navigationManager.NavigateToAsync("/demo");
        }
        else
        {
            await navigationManager.NavigateToAsync("/");
        }
    }
}
