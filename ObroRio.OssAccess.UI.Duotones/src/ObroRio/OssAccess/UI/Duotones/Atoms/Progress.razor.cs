/*
 * Builds a div whose class encodes Value, holding two image Svg components and, when
 * ShowPercentage is set, the value as a percentage.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;

public class Progress : ComponentBase
{
    [Parameter] public int Value { get; set; }

    [Parameter] public bool ShowPercentage { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Value 40 yields class "progress progress-40"; the number is not clamped.
        builder.AddAttribute(1, "class", "progress progress-" + Value.ToString());
        RenderLogo(builder, 2);
        builder.AddMarkupContent(5, "\r\n    ");
        RenderLogo(builder, 6);
        if (ShowPercentage)
        {
            builder.AddContent(9, $"{Value}%");
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Uses sequence through sequence+2, so calls at 2 and 6 leave 5 free for the markup between
    /// them.
    /// </summary>
    private static void RenderLogo(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenComponent<Svg>(sequence);
        builder.AddAttribute(sequence + 1, "Type", "image");
        builder.AddAttribute(sequence + 2, "Name", Icons.LogoJarvis);
        builder.CloseComponent();
    }
}
