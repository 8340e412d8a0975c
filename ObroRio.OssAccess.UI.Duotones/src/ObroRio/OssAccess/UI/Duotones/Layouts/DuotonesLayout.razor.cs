/*
 * Renders the page frame by hand: a header element holding three RegionComponent slots in fixed
 * order (logoBar, searchBar, statusBar), then the routed page Body. Sequence numbers 0 to 11 must
 * stay constant and unique so Blazor's diffing matches frames.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Layouts;

using ObroRio.OssAccess.UI.Components;
public class DuotonesLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "header");
        builder.AddAttribute(1, "class", "header");
        builder.OpenComponent<RegionComponent>(2);
        builder.AddAttribute(3, "Region", "logoBar");
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\r\n    ");
        builder.OpenComponent<RegionComponent>(5);
        builder.AddAttribute(6, "Region", "searchBar");
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n    ");
        builder.OpenComponent<RegionComponent>(8);
        builder.AddAttribute(9, "Region", "statusBar");
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(10, "\r\n\r\n");
        // Body is added after the header is closed, so page content never nests inside it.
        builder.AddContent(11, Body);
    }
}
