/*
 * Renders a modal body made of a localized heading and a paragraph whose localized text takes Arg0
 * as its format argument.
 */
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Modales;

/// <summary>
/// Tells that the stamp Arg0 was launched to the Jarvis.
/// </summary>
public class LegicLaunchSuccessContent : ComponentBase
{
    [Parameter]
    public string? Arg0 { get; set; }

    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h2");
        builder.AddContent(1, (string)localizer["JarvisLaunched"]);
        builder.CloseElement();
        builder.OpenElement(2, "p");
        // A missing Arg0 is formatted as an empty string rather than null, so the sentence still
        // renders, with the stamp left blank.
        builder.AddContent(3, (string)localizer["LegicLaunchSuccessText", Arg0 ?? string.Empty]);
        builder.CloseElement();
    }
}
