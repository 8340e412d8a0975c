/*
 * Renders a cards-grid div with one cascading value named Item for each DataSource item, each
 * wrapping ChildContent for that item, as CardsCarousel does but with no empty state or controls.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Card;
public class CardsGrid<TValue> : ComponentBase
{
    [Parameter]
    public IEnumerable<TValue>? DataSource { get; set; }

    [Parameter]
    public RenderFragment<TValue>? ChildContent { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "cards-grid");
        if (ChildContent != null)
        {
            foreach (var item in DataSource ?? new TValue[] { })
            {
                // No key is set here, so on re-render components are matched to items by position.
                // Nothing is rendered without ChildContent, and a null DataSource counts as empty.
                __builder.OpenComponent<CascadingValue<TValue>>(2);
                __builder.AddAttribute(3, "Value", item);
                __builder.AddAttribute(4, "Name", "Item");
                __builder.AddAttribute(5, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.AddContent(6, this.ChildContent(item));
                }
                ));
                __builder.CloseComponent();
            }
        }

        __builder.CloseElement();
    }
}
