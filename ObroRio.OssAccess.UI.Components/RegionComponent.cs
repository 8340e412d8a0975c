using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.Core.Modularity;

namespace ObroRio.OssAccess.UI.Components;

/// <summary>
/// Renders the views registered with the named region, in the order of registration. Each view gets
/// its registration's parameters, overlaid by this component's Parameters. Items that are no
/// component (navigation entries and other data) are skipped.
/// </summary>
public class RegionComponent : ComponentBase
{
    [Inject]
    private IRegionManager RegionManager { get; set; } = null!;

    [Parameter]
    public string Region { get; set; }

    [Parameter]
    public Dictionary<string, object> Parameters { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!RegionManager.ContainsRegion(Region))
            return;

        foreach (var content in RegionManager[Region])
        {
            if (content.Item.Value is not IComponent view)
                continue;

            var parameters = new Dictionary<string, object>();
            foreach (var parameter in (IEnumerable<KeyValuePair<string, object>>)content.Parameters ?? [])
                parameters[parameter.Key] = parameter.Value;
            foreach (var parameter in (IEnumerable<KeyValuePair<string, object>>)Parameters ?? [])
                parameters[parameter.Key] = parameter.Value;

            builder.OpenComponent<DynamicComponent>(0);
            builder.SetKey(content);
            builder.AddComponentParameter(1, nameof(DynamicComponent.Type), view.GetType());
            builder.AddComponentParameter(2, nameof(DynamicComponent.Parameters), parameters);
            builder.CloseComponent();
        }
    }
}
