/*
 * Lays out one labelled row of the comparison table: a label, followed by the row's cells from
 * ChildContent. The label gets the "required" class when Required is true, and DataMaster is
 * copied onto the row as a data-master attribute.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Molecules;

public class DiffTableRow : ComponentBase
{
    [Parameter]
    public string Label { get; set; } = null!;
    
    [Parameter]
    public bool Required { get; set; }

    [Parameter]
    public string? DataMaster { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "diff-table-row");
        builder.AddAttribute(2, "data-master", DataMaster);
        builder.OpenElement(3, "label");
        builder.AddAttribute(4, "class", Required ? "required" : "");
        builder.AddContent(5, Label);
        builder.CloseElement();
        builder.AddMarkupContent(6, "\r\n    ");
        builder.AddContent(7, ChildContent);
        builder.CloseElement();
    }
}
