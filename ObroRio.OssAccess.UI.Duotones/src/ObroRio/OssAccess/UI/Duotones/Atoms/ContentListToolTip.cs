/*
 * Wraps ChildContent in a div whose data attributes describe a hover tooltip. The tooltip body is
 * an HTML string built here from a localized title and one localized line for each ContentList
 * entry.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;

public class ContentListToolTip : ComponentBase
{
    [Parameter]
    public string? Title { get; set; }
    [Parameter]
    public IEnumerable<string>? ContentList { get; set; }
    
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; } = null!;
    
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Example: Title "A" with ContentList ["x", "y"] yields a dl holding a dt for the
        // localized A, then dd entries for the localized x and y. A null ContentList leaves only
        // the dt.
        builder.AddAttribute(1, "data-tt-content", $"<div class=tooltip-content><dl><dt>{localizer[Title ?? string.Empty]}</dt>" + string.Join(string.Empty, ContentList?.Select(item => $"<dd>{localizer[item]}</dd>")??Enumerable.Empty<string>()) + "</dl></div>");
        builder.AddAttribute(2, "data-tt-trigger", "mouseover");
        builder.AddAttribute(3, "data-tt-allowed", "top");
        builder.AddAttribute(4, "data-tt-follow", "horz");
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }
}
