/*
 * Renders a carousel of cards. Each DataSource item is wrapped around ChildContent in a cascading
 * value named Item, and CardTemplatesT receives its item this way, checks it and passes it to its
 * templates. Below the slide, the component shows an empty-state message when HasCards is false
 * and a button to create or import a project. When HasCards is true it also shows previous and
 * next controls with a pagination area. HasCards is its own parameter and is not derived from
 * DataSource, so the empty message depends only on it and not on how many items were rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Card;
public class CardsCarousel<TValue> : ComponentBase
{

    [Parameter]
    public bool HasCards { get; set; }

    [Parameter]
    public IEnumerable<TValue>? DataSource { get; set; }

    [Parameter]
    public RenderFragment<TValue>? ChildContent { get; set; }

    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "cards-carousel");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "cards-carousel-container");
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "cards-carousel-slide");
        // Without ChildContent no cards are rendered even when DataSource has items; a null
        // DataSource counts as empty.
        if (ChildContent != null)
        {
            foreach (var item in DataSource ?? new TValue[] { })
            {
                __builder.OpenComponent<CascadingValue<TValue>>(6);
                __builder.AddAttribute(7, "Value", item);
                __builder.AddAttribute(8, "Name", "Item");
                // The fragment closes over item, so each cascading value renders ChildContent for
                // its own item.
                __builder.AddAttribute(9, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.AddContent(10, this.ChildContent(item));
                }
                ));
                // Keying by item lets Blazor match each card to its item when the list is
                // reordered or changed, instead of reusing components by position. Two equal items
                // in DataSource would give duplicate keys, which Blazor rejects.
                __builder.SetKey(item);
                __builder.CloseComponent();
            }
        }

        __builder.CloseElement();
        // The empty-state message sits inside the container next to the slide and shows two
        // localized hints, each with an image.
        if (!HasCards)
        {
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "cards-carousel-empty-message");
            __builder.OpenElement(14, "div");
            __builder.OpenElement(15, "div");
            __builder.OpenComponent<Atoms.Svg>(16);
            __builder.AddAttribute(17, "Type", (object)"image");
            __builder.AddAttribute(18, "Name", RuntimeHelpers.TypeCheck(Icons.ProjectAdd));
            __builder.CloseComponent();
            __builder.AddMarkupContent(19, "\r\n                        ");
            __builder.AddContent(20, (string)localizer["CreateProjectInfoText"]);
            __builder.CloseElement();
            __builder.AddMarkupContent(21, "\r\n                    ");
            __builder.OpenElement(22, "div");
            __builder.OpenComponent<Atoms.Svg>(23);
            __builder.AddAttribute(24, "Type", (object)"image");
            __builder.AddAttribute(25, "Name", RuntimeHelpers.TypeCheck(Icons.Initialize));
            __builder.CloseComponent();
            __builder.AddMarkupContent(26, "\r\n                        ");
            __builder.AddContent(27, (string)localizer["CreateProjectInfoTextJarvis"]);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        // Closes the carousel container; the actions area that follows is its sibling inside the
        // outer div.
        __builder.CloseElement();
        __builder.AddMarkupContent(28, "\r\n\r\n    ");
        __builder.OpenElement(29, "div");
        __builder.AddAttribute(30, "class", "cards-carousel-actions");
        __builder.OpenElement(31, "button");
        __builder.AddAttribute(32, "class", "icon-text ghost");
        // A plain string here becomes the HTML onclick attribute. The browser runs it as script
        // and navigates to the project-add page instead of calling a .NET handler.
        __builder.AddAttribute(33, "onclick", "location.href = '/project-add/'");
        __builder.OpenComponent<Atoms.Svg>(34);
        __builder.AddAttribute(35, "Type", (object)"icon");
        __builder.AddAttribute(36, "Name", (object)"plus");
        __builder.CloseComponent();
        __builder.AddMarkupContent(37, "\r\n            ");
        __builder.AddContent(38, (string)localizer["CreateOrImportNewProject"]);
        __builder.CloseElement();
        if (HasCards)
        {
            __builder.OpenElement(39, "div");
            __builder.AddAttribute(40, "class", "cards-carousel-controls");
            __builder.OpenElement(41, "span");
            // The previous control starts with the disabled class, and the pagination spans are
            // rendered empty; nothing in this component fills or changes them.
            __builder.AddAttribute(42, "class", "prev disabled");
            __builder.OpenComponent<Atoms.Svg>(43);
            __builder.AddAttribute(44, "Type", (object)"icon");
            __builder.AddAttribute(45, "Name", (object)"chevron");
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(46, "\r\n                ");
            __builder.AddMarkupContent(47, "<span class=\"cards-carousel-pagination\"><span class=\"current-cards\"></span>\r\n                    von \r\n                    <span class=\"total-cards\"></span></span>\r\n                ");
            __builder.OpenElement(48, "span");
            __builder.AddAttribute(49, "class", "next");
            __builder.OpenComponent<Atoms.Svg>(50);
            __builder.AddAttribute(51, "Type", (object)"icon");
            __builder.AddAttribute(52, "Name", (object)"chevron");
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        __builder.CloseElement();
        __builder.CloseElement();
    }
}
