/*
 * Renders a chip: a div holding Text and, when DeleteState is true, a clickable close icon that
 * raises OnDeleteClick. Any unmatched attributes from the caller are spread onto the outer div.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;

public class Chip : ComponentBase
{
    [Parameter(CaptureUnmatchedValues = true)]
    public IReadOnlyDictionary<string, object>? AdditionalAttributes { get; set; }

    [Parameter]
    public string? Text { get; set; }

    [Parameter]
    public bool DeleteState { get; set; }

    [Parameter]
    public EventCallback OnDeleteClick { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "chip");
        // These are added after the fixed chip class, so a captured class attribute replaces chip
        // rather than joining it.
        __builder.AddMultipleAttributes(2, RuntimeHelpers.TypeCheck(AdditionalAttributes));
        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "class", "chip-text");
        __builder.AddContent(5, Text);
        __builder.CloseElement();
        if (DeleteState)
        {
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "chip-delete");
            // Only the close area is clickable. Clicks on the text do not reach OnDeleteClick, and
            // the mouse event data is not passed on.
            __builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteClick));
            __builder.OpenComponent<Svg>(9);
            __builder.AddAttribute(10, "Type", "icon");
            __builder.AddAttribute(11, "Name", RuntimeHelpers.TypeCheck(Icons.Close));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        __builder.CloseElement();
    }
}
