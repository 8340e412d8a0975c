/*
 * Supplies three optional fragments to CardMarkup. It renders CardMarkup with itself as the
 * ICardTemplates argument, and CardMarkup then pulls the image header info, content and status
 * badge through the Render methods. Each of those methods returns its parameter or null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Card;
public class CardTemplates : ComponentBase, ICardTemplates
{
    [Parameter]
    public RenderFragment? ImageHeaderInfoTemplate { get; set; }

    [Parameter]
    public RenderFragment? ContentTemplate { get; set; }

    [Parameter]
    public RenderFragment? StatusBadgeTemplate { get; set; }


    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CardMarkup>(0);
        __builder.AddAttribute(1, "CardTemplates", RuntimeHelpers.TypeCheck<ICardTemplates>(this));
        __builder.CloseComponent();
    }

    public RenderFragment? RenderImageHeaderInfo()
    {
        return ImageHeaderInfoTemplate ?? null;
    }

    public RenderFragment? RenderContent()
    {
        return ContentTemplate ?? null;
    }

    public RenderFragment? RenderStatusBadge()
    {
        return StatusBadgeTemplate ?? null;
    }
}
