/*
 * Renders an updates panel with three parts: a heading with a synchronize icon and the localized
 * "Updates" text, the caller's ChildContent, and a localized "ViewDetails" link to ReleaseNoteUrl.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.UI.Duotones.Organism;

public class Updates : ComponentBase
{
    [Parameter]
    public int UpdateCount { get; set; }
    
    [Parameter]
    public string ReleaseNoteUrl { get; set; } = null!;
    
    [Parameter]
    public RenderFragment? ChildContent { get; set; }
    
    [Inject]
    IStringLocalizer<CommonStrings> localizer { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "updates");

        builder.OpenElement(2, "h3");
        // UpdateCount is placed on the heading as data-count, so a zero count is written as "0"
        // rather than left out.
        builder.AddAttribute(3, "data-count", UpdateCount);
        builder.OpenComponent<Svg>(4);
        builder.AddAttribute(5, "Type", "icon");
        builder.AddAttribute(6, "Name", Icons.Synchronize);
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n        ");
        builder.AddContent(8, (string)localizer["Updates"]);
        builder.CloseElement();
        builder.AddMarkupContent(9, "\r\n  \r\n    ");

        builder.AddContent(10, ChildContent);
        builder.AddMarkupContent(11, "\r\n\r\n    ");

        builder.OpenElement(12, "a");
        // The href is taken from ReleaseNoteUrl exactly as given.
        builder.AddAttribute(13, "href", ReleaseNoteUrl);
        builder.AddContent(14, (string)localizer["ViewDetails"]);
        builder.CloseElement();

        builder.CloseElement();
    }
}
