using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.SearchResult;

/// <summary>
/// The search results page: SearchResultTemplateT renders the results once there are any.
/// </summary>
public class SearchResult<T> : ComponentBase
{
    [Parameter]
    public T? DataSource { get; set; }

    [Parameter]
    public RenderFragment<T>? SearchResultTemplateT { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "search-result");
        if (DataSource != null && SearchResultTemplateT != null)
            builder.AddContent(2, SearchResultTemplateT(DataSource));
        builder.CloseElement();
    }
}

/// <summary>
/// Renders ChildContent for each item of DataSource inside one element of the given class.
/// </summary>
public abstract class SearchResultList<T> : ComponentBase
{
    [Parameter]
    public IEnumerable<T>? DataSource { get; set; }

    [Parameter]
    public RenderFragment<T>? ChildContent { get; set; }

    protected abstract string CssClass { get; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", CssClass);
        foreach (var item in DataSource ?? [])
        {
            if (ChildContent != null)
                builder.AddContent(2, ChildContent(item));
        }
        builder.CloseElement();
    }
}

/// <summary>
/// The project accordions of the results.
/// </summary>
public class SearchResultAccordionStack<T> : SearchResultList<T>
{
    protected override string CssClass => "search-result-accordion-stack";
}

/// <summary>
/// The sites of one project.
/// </summary>
public class SearchResultSiteStack<T> : SearchResultList<T>
{
    protected override string CssClass => "search-result-site-stack";
}

/// <summary>
/// The component cards of one site.
/// </summary>
public class SearchResultCardsGrid<T> : SearchResultList<T>
{
    protected override string CssClass => "cards-grid";
}

/// <summary>
/// Renders ChildContent with the given model.
/// </summary>
public abstract class SearchResultModelTemplate<T> : ComponentBase
{
    [Parameter]
    public RenderFragment<T>? ChildContent { get; set; }

    protected abstract T? Model { get; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Model != null && ChildContent != null)
            builder.AddContent(0, ChildContent(Model));
    }
}

/// <summary>
/// The card of a site in the results: the site model is cascaded as "Item", where the card's
/// templates (CardTemplatesT) take it from.
/// </summary>
public class SearchResultSiteStackTemplateT<T> : SearchResultModelTemplate<T>
{
    [Parameter]
    public T? SiteModel { get; set; }

    protected override T? Model => SiteModel;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<T>>(0);
        builder.AddAttribute(1, "Name", "Item");
        builder.AddAttribute(2, "Value", SiteModel);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)base.BuildRenderTree);
        builder.CloseComponent();
    }
}

/// <summary>
/// The card of a component in the results.
/// </summary>
public class SearchResultCardsGridTemplateT<T> : SearchResultModelTemplate<T>
{
    [Parameter]
    public T? ComponentModel { get; set; }

    protected override T? Model => ComponentModel;
}
