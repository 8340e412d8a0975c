/*
 * Shows a ComponentType as an icon followed by its localized label, and renders nothing at all
 * when Type is null. The icon name and the localizer key both come from ComponentExtensions, so
 * both derive from the same value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.UI.Duotones.Molecules;

public class ComponentTypeItem : ComponentBase
{
    [Parameter]
    public ComponentType? Type { get; set; }

    /// <summary>
    /// Holds the unwrapped Type for the current render and is overwritten on every render that has
    /// a value.
    /// </summary>
    ComponentType componentType;

    [Inject]
    IStringLocalizer<CommonStrings> localizer { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Type.HasValue)
        {
            componentType = Type.Value;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "component-item");
            builder.OpenComponent<Svg>(2);
            builder.AddAttribute(3, "Type", "icon");
            builder.AddAttribute(4, "Name", ComponentExtensions.ToIconString(componentType));
            builder.CloseComponent();

            // Any non-default value writes the raw value first, then two spaces, then the label;
            // the default value shows the label alone.
            if (Type != default(ComponentType))
            {
                builder.AddContent(5, (object?)Type);
                builder.AddMarkupContent(6, "  ");
                builder.AddContent(7, (string)localizer[ComponentExtensions.ToLocalizerString(componentType)]);
            }
            else
            {
                builder.AddContent(8, (string)localizer[ComponentExtensions.ToLocalizerString(componentType)]);
            }
            builder.CloseElement();
        }
    }
}
