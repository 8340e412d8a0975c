using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Card;

/// <summary>
/// The dashboard's carousel of project cards; with no projects it shows how to create one.
/// </summary>
public class RecentProjects<TValue> : ComponentBase
{
    [Parameter]
    public IEnumerable<TValue>? Cards { get; set; }

    [Parameter]
    public bool HasProjects { get; set; }

    [Parameter]
    public RenderFragment<TValue>? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardsCarousel<TValue>>(0);
        builder.AddAttribute(1, "HasCards", HasProjects);
        builder.AddAttribute(2, "DataSource", Cards);
        builder.AddAttribute(3, "ChildContent", ChildContent);
        builder.CloseComponent();
    }
}
