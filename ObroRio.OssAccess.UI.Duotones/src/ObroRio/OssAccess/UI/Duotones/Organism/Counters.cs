/*
 * Renders a titled div of Counter components, one per DataSource item, copying each item's title,
 * count and tooltip into it.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Organism;

/// <summary>
/// The data of one counter; Counters passes Counter on as the Count parameter and Tooltip as the
/// ToolTip parameter.
/// </summary>
public interface ICounterItem
{
    string Title { get; }

    int Counter { get; }

    string Tooltip { get; }
}

/// <summary>
/// A titled row of counters.
/// </summary>
public class Counters<TItem> : ComponentBase where TItem : ICounterItem
{
    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public IEnumerable<TItem>? DataSource { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "counters");
        builder.OpenElement(2, "h3");
        builder.AddContent(3, Title);
        builder.CloseElement();
        foreach (var item in DataSource ?? [])
        {
            builder.OpenComponent<Counter>(4);
            // Items are keyed by their object, so the same object in a later DataSource keeps its
            // Counter component; an object may appear only once per list, since Blazor rejects
            // duplicate sibling keys.
            builder.SetKey(item);
            builder.AddAttribute(5, "Title", item.Title);
            builder.AddAttribute(6, "Count", item.Counter);
            builder.AddAttribute(7, "ToolTip", item.Tooltip);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }
}
