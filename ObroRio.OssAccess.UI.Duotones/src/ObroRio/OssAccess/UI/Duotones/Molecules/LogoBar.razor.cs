/*
 * Renders the clickable logo header: an anchor wrapping the logo image that forwards clicks to the
 * parent's OnClick callback. An inline style block turns the logo's path strokes red, and it
 * applies only when RedLogo is set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.UI.Duotones.Molecules;

public class LogoBar : ComponentBase
{
    [Parameter]
    public EventCallback OnClick { get; set; }

    [Parameter]
    public bool RedLogo { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<style>\r\n.logo-test svg path {\r\n            stroke: #E42112\r\n        }\r\n</style>\r\n\r\n");

        builder.OpenElement(1, "div");
        // RedLogo true yields class "logo logo-test", which the style block above targets; false
        // leaves "logo " with no extra class, so the default stroke is kept.
        builder.AddAttribute(2, "class", "logo " + (RedLogo ? "logo-test" : ""));

        builder.OpenElement(3, "a");
        builder.AddAttribute(4, "href", "javascript:;");
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));

        builder.OpenComponent<Svg>(6);
        builder.AddAttribute(7, "Type", "image");
        builder.AddAttribute(8, "Name", Icons.LogoJarvis);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }
}
