/*
 * Renders a section with HeaderTemplate first and ChildContent wrapped in an
 * elements-overview-content div below it; a null template renders nothing.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Organism;

/// <summary>
/// A page section: its header (usually an ElementsOverviewHeader) above its elements.
/// </summary>
public class ElementsOverview : ComponentBase
{
    [Parameter]
    public RenderFragment? HeaderTemplate { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "elements-overview");
        // The header stays outside the content div, so only ChildContent is inside
        // elements-overview-content.
        builder.AddContent(2, HeaderTemplate);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "elements-overview-content");
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
        builder.CloseElement();
    }
}
