/*
 * Renders a notice banner with Title as a kicker line and Detail as a truncated text line, next to
 * a row of one or two buttons. The buttons pass clicks on to the parent's OnPrimaryAction and
 * OnSecondaryAction callbacks. The whole tree is built by hand in BuildRenderTree, and the button
 * layout depends on whether SecondaryActionName is set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Molecules;

public class Announcement : ComponentBase
{
    [Parameter]
    public string Title { get; set; } = null!;

    [Parameter]
    public string? Detail { get; set; }
    
    [Parameter]
    public bool GrayColor { get; set; }

    [Parameter]
    public string ActionName { get; set; } = null!;

    [Parameter]
    public string? SecondaryActionName { get; set; }

    [Parameter]
    public EventCallback OnPrimaryAction { get; set; }
    
    [Parameter]
    public EventCallback OnSecondaryAction { get; set; }
    
    [Inject]
    IStringLocalizer<CommonStrings> localizer { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each sequence number is a fixed literal tied to its place in the code, so the renderer
        // can match frames between renders, including those inside the conditional branch below.
        builder.OpenElement(0, "div");
        // With GrayColor false the class is "announcement " with a trailing space; with GrayColor
        // true it is "announcement gray".
        builder.AddAttribute(1, "class", "announcement " + (GrayColor ? "gray" : ""));

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "announcement-content truncate");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "announcement-kicker");
        builder.AddContent(6, Title);
        builder.CloseElement();
        builder.AddMarkupContent(7, "\r\n        ");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "announcement-text truncate");
        builder.AddContent(10, Detail);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(11, "\r\n    ");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "announcement-actions");
        // Only null skips the secondary button; an empty string still renders a button with no
        // text.
        if (SecondaryActionName != null)
        {
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "class", "secondary");
            // The lambda wraps the parent callback, so the mouse event arguments are dropped and
            // OnSecondaryAction is invoked without them.
            builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSecondaryAction.InvokeAsync()));
            builder.AddContent(17, SecondaryActionName);
            builder.CloseElement();
        }
        builder.OpenElement(18, "button");
        // With no secondary button, the primary button takes the "secondary" class; when both are
        // shown the primary gets an empty class, so only the extra button carries that style.
        builder.AddAttribute(19, "class", SecondaryActionName == null ? "secondary" : "");
        builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnPrimaryAction.InvokeAsync()));
        builder.AddContent(21, ActionName);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
