/*
 * Displays update progress. On initialization it subscribes to the Prism UpdateProgressEvent, each
 * published value is truncated to an int and triggers a re-render, and Dispose unsubscribes the
 * same handler.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Prism.Events;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Modales;

public partial class UpdateProgressContent : ComponentBase, IDisposable
{
    int value;

    [Inject]
    IEventAggregator eventAggregator { get; set; } = default!;

    [Inject]
    IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

    public void Dispose()
    {
        eventAggregator.GetEvent<UpdateProgressEvent>().Unsubscribe(SetUpdateProgress);
    }

    protected override void OnInitialized()
    {
        eventAggregator.GetEvent<UpdateProgressEvent>().Subscribe(SetUpdateProgress);

        base.OnInitialized();
    }

    /// <summary>
    /// Set progress value received from event
    /// </summary>
    void SetUpdateProgress(double progress)
    {
        // The cast truncates toward zero, so 42.9 becomes 42. InvokeAsync is used because the
        // event may be published off the render thread.
        value = (int)progress;
        _ = InvokeAsync(StateHasChanged);
    }
}
