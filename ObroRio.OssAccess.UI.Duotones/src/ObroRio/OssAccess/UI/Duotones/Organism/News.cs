/*
 * Renders the news tile: a heading with the news icon and the localized title, then one link per
 * item of Items showing its category, title and subtitle; a null Items renders the heading alone.
 */
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Organism;

/// <summary>
/// One news entry; Url becomes the link target, and Category, Title and Subtitle become its three
/// lines of text.
/// </summary>
public interface INewsItem
{
    string Category { get; }

    string Title { get; }

    string Subtitle { get; }

    string Url { get; }
}

/// <summary>
/// The news tile: one linked entry per item.
/// </summary>
public class News : ComponentBase
{
    [Parameter]
    public IEnumerable<INewsItem>? Items { get; set; }

    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "news");
        builder.OpenElement(2, "h3");
        builder.OpenComponent<Svg>(3);
        builder.AddAttribute(4, "Type", "icon");
        builder.AddAttribute(5, "Name", Icons.SeaNews);
        builder.CloseComponent();
        builder.AddContent(6, (string)localizer["News"]);
        builder.CloseElement();
        foreach (var item in Items ?? [])
        {
            builder.OpenElement(7, "a");
            // Each entry is keyed by the item object, so an item may appear only once per list,
            // since Blazor rejects duplicate sibling keys.
            builder.SetKey(item);
            builder.AddAttribute(8, "class", "news-item");
            builder.AddAttribute(9, "href", item.Url);
            // target _blank opens each link in a new browsing context instead of replacing the
            // app.
            builder.AddAttribute(10, "target", "_blank");
            builder.OpenElement(11, "h6");
            builder.AddContent(12, item.Category);
            builder.CloseElement();
            builder.OpenElement(13, "h4");
            builder.AddContent(14, item.Title);
            builder.CloseElement();
            builder.OpenElement(15, "p");
            builder.AddContent(16, item.Subtitle);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
