using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;

/// <summary>
/// Inlines an SVG file from the web root: Type "icon" takes Name from the icon folder, "image" from
/// the image folder; Path names the file directly. ChildContent follows the graphic.
/// </summary>
public class Svg : ComponentBase
{
    [Parameter]
    public string? Type { get; set; }

    [Parameter]
    public string? Name { get; set; }

    [Parameter]
    public string? Path { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Inject]
    private Utility utility { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Path != null)
            builder.AddContent(0, utility.LoadSVGFromPath(Path));
        else if (Type == "image")
            builder.AddContent(1, utility.LoadSVGImage(Name));
        else
            builder.AddContent(2, utility.LoadSVGIcon(Name));
        builder.AddContent(3, ChildContent);
    }
}
