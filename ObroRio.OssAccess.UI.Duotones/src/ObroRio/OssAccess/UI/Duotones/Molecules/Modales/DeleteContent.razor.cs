/*
 * Renders one text input inside a column div that holds the word the user must type to confirm a
 * deletion. The input exposes that word through data attributes, which client-side live validation
 * reads.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Modales
{
    public class DeleteContent : ComponentBase, IDeleteContent
    {
        [Parameter]
        public string Title { get; set; } = default!;

        [Parameter]
        public string ValidationText { get; set; } = default!;

        [Parameter]
        public string? Description { get; set; }

        [Inject] private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

		protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
		{
			{
				__builder.OpenElement(0, "div");
				__builder.AddAttribute(1, "class", "col-4of12");
				{
					__builder.OpenElement(2, "input");
					__builder.AddAttribute(3, "autocomplete", "off");
					__builder.AddAttribute(4, "type", "text");
					__builder.AddAttribute(5, "value");
					__builder.AddAttribute(6, "placeholder", Title);
                    // The expected text goes into data-validation-live-value. The target "delete-"
                    // plus that text pairs this input with any element whose data-validation-live
                    // attribute has the same value, such as DeleteModalActions' delete button. For
                    // ValidationText "42", both sides read "delete-42".
                    __builder.AddAttribute(7, "data-validation-live-value", ValidationText);
                    __builder.AddAttribute(8, "data-validation-live-target", "delete-" + ValidationText);
                    __builder.CloseElement();
				} 
				__builder.CloseElement();
			} 
		}
	}
}
