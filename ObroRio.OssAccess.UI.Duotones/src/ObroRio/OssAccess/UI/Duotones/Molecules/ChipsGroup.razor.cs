/*
 * Wraps its child chips in a "chips-group" div, with a title div before them only when Title is
 * non-null, so a null Title leaves just the children.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Molecules;

public class ChipsGroup : ComponentBase
{
    [Parameter]
    public string? Title { get; set; } = null!;
    
    [Parameter]
    public RenderFragment ChildContent { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "chips-group");
        // An empty string still renders an empty title div; only null skips it.
        if (Title != null)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "chips-group-title");
            builder.AddContent(4, Title);
            builder.CloseElement();
        }
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }
}
