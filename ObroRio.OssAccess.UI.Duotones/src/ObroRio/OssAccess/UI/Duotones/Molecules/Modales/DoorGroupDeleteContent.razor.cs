/*
 * Builds the body of the door-group delete modal: a localized heading, a description paragraph and
 * a localized action label. A nested DeleteContent follows, given ValidationText unchanged and a
 * localized placeholder title. It implements the same interface as DeleteContent, so it can be
 * used wherever that interface is expected.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Modales
{
    public class DoorGroupDeleteContent : ComponentBase, IDeleteContent
    {
        [Parameter]
        public string ValidationText { get; set; } = default!;

        [Parameter]
        public string? Description { get; set; }

        [Inject] private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            {
                {
                    __builder.OpenElement(0, "h2");
                    __builder.AddContent(1, (string)localizer["DoorGroupDeleteTitle"]);
                    __builder.CloseElement();
                } 
                // A supplied Description is shown exactly as given, without localization. The
                // localized default text appears only when Description is null.
                if (Description != null) {
                    {
                        {
                            __builder.OpenElement(2, "p");
                            __builder.AddContent(3, Description);
                            __builder.CloseElement();
                        } 
                    }
                }
				else {
				    {
				        {
				            __builder.OpenElement(4, "p");
				            __builder.AddContent(5, (string)localizer["DoorGroupDescription"]);
				            __builder.CloseElement();
				        } 
				    }
				} 
                {
                    __builder.OpenElement(6, "label");
                    __builder.AddContent(7, (string)localizer["DoorGroupDeleteAction"]);
                    __builder.CloseElement();
                } 
            } 
            __builder.AddMarkupContent(8, "\r\n\r\n");
            {
				__builder.OpenComponent<DeleteContent>(9);
				// ValidationText is forwarded unchanged, so the input's "delete-" target matches
				// the Delete button of DeleteModalActions when both receive the same value.
				__builder.AddAttribute(10, "ValidationText", (object?)this.ValidationText);
				__builder.AddAttribute(11, "Title", (object?)(string)localizer["DoorGroupId"]);
				__builder.CloseComponent();
			}
        }
    }
}
