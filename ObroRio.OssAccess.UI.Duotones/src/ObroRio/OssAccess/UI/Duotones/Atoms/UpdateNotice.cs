/*
 * Renders a clickable div holding the synchronize icon with the optional MiniStatus on it,
 * followed by the Message text.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;

/// <summary>
/// A clickable note that an update is available, with an optional mini status.
/// </summary>
public class UpdateNotice : ComponentBase
{
    [Parameter]
    public string? Message { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    [Parameter]
    public RenderFragment? MiniStatus { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "update-notice");
        // The click handler sits on the outer div, so a click on the icon, the mini status or the
        // message all reach OnClick.
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        builder.OpenElement(3, "div");
        // The inner div reuses the status-icon class of StatusIcon for the icon and its mini
        // status.
        builder.AddAttribute(4, "class", "status-icon");
        builder.OpenComponent<Svg>(5);
        builder.AddAttribute(6, "Type", "icon");
        builder.AddAttribute(7, "Name", Icons.Synchronize);
        builder.CloseComponent();
        builder.AddContent(8, MiniStatus);
        builder.CloseElement();
        builder.AddContent(9, Message);
        builder.CloseElement();
    }
}
