/*
 * Renders one menu entry at a nesting level. InvokeAsyncWhenActive runs an item's click callback
 * only when the item is active and a callback is set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.KebabMenu;

public partial class KebabMenuItem : ComponentBase
{
    [Parameter]
    public IKebabMenu? Menu { get; set; } = default!;

    [Parameter]
    public int Level { get; set; }

    async Task InvokeAsyncWhenActive(IKebabMenu item)
    {
        if (item.Active)
        {
            if (item.OnClick.HasValue)
            {
                await item.OnClick.Value.InvokeAsync();
            }
        }
    }
}
