/*
 * Renders a clickable status bar that shows ChildContent and invokes the parent's
 * ShowPeripheralDetails callback when clicked. The modal-toggle class and the data-modal value of
 * "status" tag the bar for a status modal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace ObroRio.OssAccess.UI.Duotones.Molecules;

public class StatusBar : ComponentBase
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public EventCallback ShowPeripheralDetails { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "status-bar modal-toggle");
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowPeripheralDetails));
        builder.AddAttribute(3, "data-modal", "status");

        // Without ChildContent the bar renders as an empty div that still responds to clicks.
        if (ChildContent != null)
        {
            builder.AddContent(4, ChildContent);
        }

        builder.CloseElement();
    }
}
