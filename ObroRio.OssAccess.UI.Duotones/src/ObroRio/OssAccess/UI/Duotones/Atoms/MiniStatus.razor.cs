/*
 * Renders a small status badge: a div classed by Type that holds an svg whose file path is built
 * from Icon.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;
public class MiniStatus : ComponentBase
{
    [Parameter]
    public string? Type { get; set; }
    
    [Parameter]
    public string? Icon { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "mini-status-" + Type);
        __builder.OpenComponent<Svg>(2);
        // Example: Type "info" and Icon "lock" give the class mini-status-info and the path
        // Icons.IconPath combined with lock.svg. A null Icon leaves just .svg.
        __builder.AddAttribute(3, "Path", RuntimeHelpers.TypeCheck(System.IO.Path.Combine(Icons.IconPath, Icon + ".svg")));
        __builder.CloseComponent();
        __builder.CloseElement();
    }
}
