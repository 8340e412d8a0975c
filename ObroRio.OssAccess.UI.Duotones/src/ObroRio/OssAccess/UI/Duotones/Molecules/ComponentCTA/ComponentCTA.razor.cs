/*
 * Renders a call-to-action frame. The outer component-cta div holds two empty placeholder divs as
 * static markup, then a component-cta-content div whose inner div hosts whatever ChildContent the
 * caller supplies.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.ComponentCTA;

public class ComponentCTA : ComponentBase
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "component-cta");
        builder.AddMarkupContent(2, "<div class=\"component-cta-label-placeholder\"></div>\r\n    <div class=\"component-cta-db-placeholder\"></div>\r\n    ");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "component-cta-content");
        builder.OpenElement(5, "div");
        // A null ChildContent renders nothing here, which leaves the inner div empty.
        builder.AddContent(6, ChildContent);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
