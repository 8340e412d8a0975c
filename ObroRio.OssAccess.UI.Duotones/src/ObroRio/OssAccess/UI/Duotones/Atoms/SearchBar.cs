/*
 * Renders a div holding a search icon and a search input. The component keeps no text of its own:
 * the input shows SearchText, and what the user types leaves only through the SearchChanged
 * callback.
 */
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Atoms;

/// <summary>
/// The search field of the header; every change of the text goes to SearchChanged.
/// </summary>
public class SearchBar : ComponentBase
{
    [Parameter]
    public EventCallback<string> SearchChanged { get; set; }

    [Parameter]
    public string? SearchText { get; set; }

    [Parameter]
    public bool IsDisabled { get; set; }

    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "search-bar");
        builder.OpenComponent<Svg>(2);
        builder.AddAttribute(3, "Type", "icon");
        builder.AddAttribute(4, "Name", Icons.Search);
        builder.CloseComponent();
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "type", "search");
        builder.AddAttribute(7, "placeholder", (string)localizer["Search"]);
        // Blazor leaves out a boolean attribute whose value is false, so disabled is present only
        // when IsDisabled is true.
        builder.AddAttribute(8, "disabled", IsDisabled);
        builder.AddAttribute(9, "value", SearchText);
        // A null event value is passed on as an empty string, so handlers of SearchChanged never
        // get null.
        builder.AddAttribute(10, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SearchChanged.InvokeAsync(e.Value?.ToString() ?? string.Empty)));
        builder.CloseElement();
        builder.CloseElement();
    }
}
