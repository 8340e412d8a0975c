/*
 * Renders an image as an inline data URI built from the content that Utility.LoadImage returns for
 * Name and ImageSource. When nothing is loaded it falls back to the Alt text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.Domain.Core.ValueObjects;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;

public class Img : ComponentBase
{
    [Parameter]
    public ImageSource? ImageSource { get; set; }

    [Parameter]
    public string? Name { get; set; }

    [Parameter]
    public string? ContentType { get; set; }

    [Parameter]
    public string? Alt { get; set; }

    [Inject]
    private Utility utility { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Without a Name nothing is rendered at all, not even the Alt text.
        if (Name is not null)
        {
            var imgContent = utility.LoadImage(Name, ImageSource);
            if (imgContent is not null)
            {
                __builder.OpenElement(0, "img");
                // The loaded content goes after the base64 marker unchanged, so it must already be
                // base64 text. A null ContentType gives a data URI with an empty media type.
                __builder.AddAttribute(1, "src", "data:" + ContentType + ";base64," + imgContent);
                __builder.CloseElement();
            }
            else
            {
                __builder.AddContent(2, Alt);
            }
        }
    }
}
