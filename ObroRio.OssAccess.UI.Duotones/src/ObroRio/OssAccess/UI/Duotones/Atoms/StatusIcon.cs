/*
 * Renders a status-bar icon as a div holding the IconMain graphic followed by ChildContent, with
 * CSS classes that mark it disabled or make it blink.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;

/// <summary>
/// An icon of the status bar; ChildContent (a mini status) sits on its corner.
/// </summary>
public class StatusIcon : ComponentBase
{
    [Parameter]
    public string? IconMain { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool Animate { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Example: with Disabled and Animate both true the class is "status-icon disabled blink";
        // the space after "disabled" keeps the two classes apart.
        builder.AddAttribute(1, "class", "status-icon " + (Disabled ? "disabled " : "") + (Animate ? "blink" : ""));
        builder.OpenComponent<Svg>(2);
        builder.AddAttribute(3, "Type", "icon");
        builder.AddAttribute(4, "Name", IconMain);
        builder.CloseComponent();
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }
}
