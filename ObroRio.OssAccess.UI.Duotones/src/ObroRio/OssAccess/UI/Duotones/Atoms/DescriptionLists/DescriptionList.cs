/*
 * Renders description items as a single dl: for each item, a dt with its title and then one dd per
 * value. Templates, where set, replace the plain title and value text. DescriptionList fixes both
 * type arguments to the interfaces, so callers pass any item implementing them.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Atoms.DescriptionLists;

public interface IDescriptionListItemValue
{
    string DisplayValue { get; }

    string OptionKey { get; }
}

public interface IDescriptionListItem<out TValue> where TValue : IDescriptionListItemValue
{
    string Title { get; }

    IEnumerable<TValue> Value { get; }
}

/// <summary>
/// A list of titles with their values (dt/dd), in the order of the data source. Inverted marks
/// the list with the "inverted" class; the templates replace the plain title and value text;
/// Accordion lets each entry fold.
/// </summary>
public class DescriptionListT<TData, TValue> : ComponentBase
    where TData : IDescriptionListItem<TValue>
    where TValue : IDescriptionListItemValue
{
    [Parameter]
    public IEnumerable<TData>? DataSource { get; set; }

    [Parameter]
    public bool Inverted { get; set; }

    [Parameter]
    public bool Accordion { get; set; }

    [Parameter]
    public RenderFragment<TData>? TitleTemplate { get; set; }

    [Parameter]
    public RenderFragment<TValue>? ValueTemplate { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "dl");
        // With both flags false the class is "description-list " with a trailing space; with both
        // true it is "description-list inverted accordion".
        builder.AddAttribute(1, "class", "description-list " + (Inverted ? "inverted " : "") + (Accordion ? "accordion" : ""));
        foreach (var item in DataSource ?? [])
        {
            // Null items are skipped, while an item whose Value is null gets a dt and no dd.
            if (item == null)
                continue;
            builder.OpenElement(2, "dt");
            // Only the dt carries the item as key; the dd elements stay unkeyed. The same item
            // twice in the source makes Blazor throw for a duplicate key.
            builder.SetKey(item);
            if (TitleTemplate != null)
                builder.AddContent(3, TitleTemplate(item));
            else
                builder.AddContent(4, item.Title);
            builder.CloseElement();
            foreach (var value in item.Value ?? [])
            {
                builder.OpenElement(5, "dd");
                // The template also receives null values, while the plain path shows an empty dd
                // for them.
                if (ValueTemplate != null)
                    builder.AddContent(6, ValueTemplate(value));
                else
                    builder.AddContent(7, value?.DisplayValue);
                builder.CloseElement();
            }
        }
        builder.CloseElement();
    }
}

/// <summary>
/// ProjectDetailView passes the view model's items through this closed form.
/// </summary>
public class DescriptionList : DescriptionListT<IDescriptionListItem<IDescriptionListItemValue>, IDescriptionListItemValue>
{
}
