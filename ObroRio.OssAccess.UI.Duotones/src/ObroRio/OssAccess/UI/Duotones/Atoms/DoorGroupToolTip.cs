/*
 * Wraps ChildContent in a div carrying a hover tooltip that shows a door group's name and
 * description under localized Name and Description labels. The tooltip is built as an HTML string
 * inside a data attribute.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;
using System.Text.Encodings.Web;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;
public class DoorGroupToolTip : ComponentBase
{
    [Parameter]
    public string? Name { get; set; }

    [Parameter]
    public string? Description { get; set; }
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Name and Description come from the caller, so they pass through EncodeHtml before being
        // spliced into the markup; the localized labels are inserted as they are.
        builder.AddAttribute(1, "data-tt-content", "<div class=tooltip-content><dl>"
            + $"<dt>{localizer["Name"]}</dt><dd>{EncodeHtml(Name)}</dd>"
            + $"<dt>{localizer["Description"]}</dt><dd>{EncodeHtml(Description)}</dd>"
            + "</dl></div>");
        builder.AddAttribute(2, "data-tt-trigger", "mouseover ");
        builder.AddAttribute(3, "data-tt-allowed", "top");
        builder.AddAttribute(4, "data-tt-follow", "horz");
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }

    /// <summary>
    /// Null becomes an empty string, so a missing name or description shows an empty dd. Characters
    /// such as &lt; and &amp; come out as entities and display as text.
    /// </summary>
    private string EncodeHtml(string? unsafeHtml)
    {
        return HtmlEncoder.Default.Encode(unsafeHtml ?? "");
    }
}
