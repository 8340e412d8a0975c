/*
 * Renders a labelled number, with Title above Count and an optional info icon whose tooltip text
 * comes from ToolTip. Count is written as-is, so zero and negative values show like any other
 * number.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.UI.Duotones.Atoms;
namespace ObroRio.OssAccess.UI.Duotones.Molecules;

public class Counter : ComponentBase
{
    [Parameter]
    public string Title { get; set; } = null!;
    
    [Parameter]
    public int Count { get; set; }
    
    [Parameter]
    public string? ToolTip { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "counter");
        // Both null and an empty ToolTip skip the icon, so an icon with an empty tooltip never
        // appears.
        if (!string.IsNullOrEmpty(ToolTip))
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "counter-info");
            // The tooltip is carried in data attributes: its text, a mouseover trigger, and top as
            // the only allowed side.
            builder.AddAttribute(4, "data-tt-content", ToolTip);
            builder.AddAttribute(5, "data-tt-trigger", "mouseover");
            builder.AddAttribute(6, "data-tt-allowed", "top");
            builder.OpenComponent<Svg>(7);
            builder.AddAttribute(8, "Type", "icon");
            builder.AddAttribute(9, "Name", Icons.MiniInfo);
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "counter-title");
        builder.AddContent(12, Title);
        builder.CloseElement();
        builder.AddMarkupContent(13, "\r\n    ");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "counter-count");
        builder.AddContent(16, Count);
        builder.CloseElement();
        builder.CloseElement();
    }
}
