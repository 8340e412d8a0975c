using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Card;
/// <summary>
/// Generic card that binds its templates to the item cascaded as "Item" by CardsGrid or
/// CardsCarousel.
/// </summary>
public class CardTemplatesT<T> : ComponentBase, ICardTemplates
    where T : class
{
    [CascadingParameter(Name = "Item")]
    public object? Item { get; set; }

    [Parameter]
    public RenderFragment<T>? ImageHeaderInfoTemplate { get; set; }

    [Parameter]
    public RenderFragment<T>? ContentTemplate { get; set; }

    [Parameter]
    public RenderFragment<T>? StatusBadgeTemplate { get; set; }


    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The runtime type must equal T exactly. A null item, a subclass of T, or an
        // item of another type renders nothing.
        if (this.Item?.GetType() == typeof(T))
        {
            __builder.OpenComponent<CardMarkup>(0);
            __builder.AddAttribute(1, "CardTemplates", RuntimeHelpers.TypeCheck<ICardTemplates>(this));
            __builder.CloseComponent();
        }
    }

    public RenderFragment? RenderImageHeaderInfo()
    {
        // The item was already checked to be T before CardMarkup was rendered, so the cast
        // here does not yield null in that path.
        return ImageHeaderInfoTemplate?.Invoke((Item as T)!) ?? null;
    }

    public RenderFragment? RenderContent()
    {
        return ContentTemplate?.Invoke((Item as T)!) ?? null;
    }

    public RenderFragment? RenderStatusBadge()
    {
        return StatusBadgeTemplate?.Invoke((Item as T)!) ?? null;
    }
}
