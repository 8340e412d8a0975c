using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;

/// <summary>
/// Round badge with an icon, if it has one; Inactive greys it out.
/// </summary>
public class StatusBadge : ComponentBase
{
    [Parameter]
    public string? Icon { get; set; }

    [Parameter]
    public bool Inactive { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "status-badge " + (Inactive ? "inactive" : ""));
        // A status without an icon (an inactive project with no peripheral) shows the badge alone.
        if (Icon != null)
        {
            builder.OpenComponent<Svg>(2);
            builder.AddAttribute(3, "Type", "icon");
            builder.AddAttribute(4, "Name", Icon);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }
}
