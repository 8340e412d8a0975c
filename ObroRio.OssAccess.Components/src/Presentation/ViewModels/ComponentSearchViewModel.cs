using Blazored.Modal.Services;
using Microsoft.Extensions.Logging;
using Prism.Commands;
using Prism.Events;
using ObroRio.OssAccess.Components.Presentation.Views;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones;

namespace ObroRio.OssAccess.Components.Presentation.ViewModels;

/// <summary>
/// Connects the component that takes the registered startup medium (ComponentSearchView): the
/// peripheral searches it, the controller connects to it, and its status opens in a dialog. A
/// failed search can be retried.
/// </summary>
public class ComponentSearchViewModel : ViewModel, IViewDispose
{
    private readonly IPeripheralController peripheralController;
    private readonly IModalService modalService;
    private readonly IEventAggregator eventAggregator;
    private readonly ILogger<ComponentSearchViewModel> logger;

    public ComponentSearchViewModel(
        IPeripheralController peripheralController,
        IModalService modalService,
        IEventAggregator eventAggregator,
        ILogger<ComponentSearchViewModel> logger)
    {
        this.peripheralController = peripheralController;
        this.modalService = modalService;
        this.eventAggregator = eventAggregator;
        this.logger = logger;

        // A component connects once a medium is registered and while none is connected.
        IsEnabled = CanSearch(peripheralController.IsInState);
        ComponentSearchCommand = new DelegateCommand(async () => await SearchComponentAsync(), () => IsEnabled).ObservesProperty(() => IsEnabled);
        eventAggregator.GetEvent<PeripheralStateEvent>().Subscribe(PeripheralStateChanged, ThreadOption.UIThread);
    }

    public DelegateCommand ComponentSearchCommand { get; }

    public bool IsEnabled { get => GetValue<bool>(); private set => SetValue(value); }

    public void OnViewDispose()
    {
        Dispose();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            eventAggregator.GetEvent<PeripheralStateEvent>().Unsubscribe(PeripheralStateChanged);
        }

        base.Dispose(disposing);
    }

    private async Task SearchComponentAsync()
    {
        var dialog = modalService.ShowComponentSearch();
        var connected = false;
        try
        {
            var search = await peripheralController.SearchOssComponentAsync();
            connected = search.ComponentFound && await peripheralController.ConnectComponentAsync(search.Settings);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Component search failed");
        }

        dialog.Close();
        if (connected)
        {
            await modalService.ShowClosable<ComponentDetailView>();
        }
        else if (!(await modalService.ShowComponentSearchError().Result).Cancelled)
        {
            await SearchComponentAsync();
        }
    }

    /// <summary>
    /// Ready and no component: Ready is announced as it is entered, before it moves on to its
    /// WithoutComponent state, which announces nothing then.
    /// </summary>
    private static bool CanSearch(Func<PeripheralState, bool> isInState) =>
        isInState(PeripheralState.Ready) && !isInState(PeripheralState.WithComponent);

    private void PeripheralStateChanged(PeripheralStateEventArgs args)
    {
        IsEnabled = CanSearch(args.IsInState);
        StateHasChanged();
    }
}
