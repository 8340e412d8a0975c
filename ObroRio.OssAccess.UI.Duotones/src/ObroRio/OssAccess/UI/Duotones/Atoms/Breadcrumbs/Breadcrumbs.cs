/*
 * Renders the crumbs as links in one nav element. A click raises the crumb's own OnClick, with the
 * crumb as sender.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Atoms.Breadcrumbs;

public interface IBreadcrumb
{
    string Title { get; }

    EventHandler OnClick { get; }
}

/// <summary>
/// The path to the current page; a click on a crumb raises its OnClick.
/// </summary>
public class Breadcrumbs : ComponentBase
{
    [Parameter]
    public IEnumerable<IBreadcrumb>? DataSource { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "nav");
        builder.AddAttribute(1, "class", "breadcrumbs");
        // A null DataSource leaves an empty nav.
        foreach (var crumb in DataSource ?? [])
        {
            builder.OpenElement(2, "a");
            // Keys are the crumb objects, so the same instance listed twice makes Blazor throw for
            // a duplicate key.
            builder.SetKey(crumb);
            // This href keeps the link from navigating; the click only runs OnClick.
            builder.AddAttribute(3, "href", "javascript:;");
            // A crumb without OnClick does nothing when clicked.
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => crumb.OnClick?.Invoke(crumb, EventArgs.Empty)));
            builder.AddContent(5, crumb.Title);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
