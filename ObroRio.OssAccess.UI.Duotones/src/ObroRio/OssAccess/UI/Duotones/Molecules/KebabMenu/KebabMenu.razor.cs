/*
 * Shows or hides a menu. OnClick toggles the hidden flag. After the first render, a Handler
 * wrapped in a DotNetObjectReference is passed to a JavaScript AddEventListener function together
 * with "click" and the element reference, so a call from JavaScript to Callback hides the menu
 * again. Dispose releases that reference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.KebabMenu;

public partial class KebabMenu : ComponentBase, IDisposable
{
    [Inject]
    IJSRuntime jSRuntime { get; set; } = default!;

    [Parameter]
    public IKebabMenu? DataSource { get; set; } = default!;

    private bool hidden = true;
    private DotNetObjectReference<Handler>? outsideClickHandler;
    private ElementReference reference;

    public void Dispose()
    {
        outsideClickHandler?.Dispose();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // The null check keeps one reference per component instance, created before it is
            // handed to JavaScript.
            if (outsideClickHandler is null)
            {
                outsideClickHandler = DotNetObjectReference.Create(new Handler(this));
            }
            await jSRuntime.InvokeVoidAsync("AddEventListener", "click", reference, outsideClickHandler);
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    void OnClick()
    {
        hidden = !hidden;
    }

    void OnWindowClick()
    {
        hidden = true;
    }

    class Handler(KebabMenu kebabMenu)
    {
        readonly KebabMenu kebabMenu = kebabMenu;

        [JSInvokable]
        public void Callback()
        {
            kebabMenu.hidden = true;
            // The call from JavaScript arrives outside the renderer's context, so the re-render is
            // routed through InvokeAsync.
            _ = kebabMenu.InvokeAsync(kebabMenu.StateHasChanged);
        }
    }
}
