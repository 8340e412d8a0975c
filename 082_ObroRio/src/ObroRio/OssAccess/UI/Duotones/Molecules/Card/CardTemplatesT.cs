using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Card;
/// <summary>
/// Generic card that binds its templates to the item cascaded as "Item" by CardsGrid or
/// CardsCarousel.
/// </summary>
public class CardTemplatesT<TValue> : ComponentBase, ICardTemplates
    where TValue : class
{
    [CascadingParameter(Name = "Item")]
    public object? Item { get; set; }

    [Parameter]
    public RenderFragment<TValue>? ImageHeaderInfoTemplate { get; set; }

    [Parameter]
    public RenderFragment<TValue>? ContentTemplate { get; set; }

    [Parameter]
    public RenderFragment<TValue>? StatusBadgeTemplate { get; set; }


    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The runtime type must equal TValue exactly. A null item, a subclass of TValue, or an
        // item of another type renders nothing.
        if (this.Item?.GetType() == typeof(TValue))
        {
            __builder.OpenComponent<CardMarkup>(0);
            __builder.AddAttribute(1, "CardTemplates", RuntimeHelpers.TypeCheck<ICardTemplates>(this));
            __builder.CloseComponent();
        }
    }

    public RenderFragment? RenderImageHeaderInfo()
    {
        // The item was already checked to be TValue before CardMarkup was rendered, so the cast
        // here does not yield null in that path.
        return ImageHeaderInfoTemplate?.Invoke((Item as TValue)!) ?? null;
    }

    public RenderFragment? RenderContent()
    {
        return ContentTemplate?.Invoke((Item as TValue)!) ?? null;
    }

    public RenderFragment? RenderStatusBadge()
    {
        return StatusBadgeTemplate?.Invoke((Item as TValue)!) ?? null;
    }
}
