/*
 * Renders the body of a confirmation modal as an optional h2 heading and an optional paragraph,
 * each looked up through the common string localizer with the parameter used as the resource key.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Modales
{
    public class ConfirmContent : ComponentBase
    {
        [Parameter] public string? Title { get; set; }

        [Parameter] public string? Message { get; set; }


        [Inject] private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Title is a resource key rather than display text, and when it is null no heading
            // element is emitted at all.
            if (Title != null)
            {
                {
                    __builder.OpenElement(0, "h2");
                    __builder.AddContent(1, (string)localizer[Title]);
                    __builder.CloseElement();
                } 
            }

            // Message is also a key, and a null value omits the paragraph, so a caller can show a
            // heading on its own.
            if (Message != null)
            {
                {
                    __builder.OpenElement(2, "p");
                    __builder.AddContent(3, (string)localizer[Message]);
                    __builder.CloseElement();
                } 
            }
            
        }
    }
}
