/*
 * Renders the Cancel and Delete buttons of a delete confirmation modal. The Delete button carries
 * a data-validation-live name built from ValidationText, which ties it to the DeleteContent input
 * with the matching target. A JavaScript interop call on the first render starts the live
 * validation. Cancel cancels the cascading modal instance, while Delete closes it with an Ok(true)
 * result.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using ObroRio.OssAccess.Localization.Strings;
using System.Threading.Tasks;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Modales
{
    public class DeleteModalActions : ComponentBase
    {
        [CascadingParameter] Blazored.Modal.BlazoredModalInstance BlazoredModal { get; set; } = default!;
        [Parameter] public string ValidationText { get; set; } = default!;

        [Inject] private IJSRuntime jSRuntime { get; set; } = default!;
        [Inject] private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
		{
			{
				__builder.OpenElement(0, "button");
				__builder.AddAttribute(1, "class", "secondary");
				__builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnCancelClick));
				__builder.AddContent(3, (string)localizer["Cancel"]);
				__builder.CloseElement();
			}
			__builder.AddMarkupContent(4, "\r\n");
			{
				__builder.OpenElement(5, "button");
				// The button starts out disabled. Changing that is left to the client-side live
				// validation started in OnAfterRenderAsync.
				__builder.AddAttribute(6, "disabled");
				__builder.AddAttribute(7, "class", "danger");
				__builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnSubmitClick));
				__builder.AddAttribute(9, "data-validation-live", "delete-" + ValidationText);
				__builder.AddContent(10, (string)localizer["Delete"]);
				__builder.CloseElement();
			}
		}
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
	        // Interop runs only after the first render, once both buttons exist in the DOM, and
	        // later re-renders do not call it again.
	        if (firstRender)
	        {
		        await jSRuntime.InvokeVoidAsync(InteropFunctions.InitInputValidationLive);
	        }
	        await base.OnAfterRenderAsync(firstRender);
        }
		private async Task OnCancelClick()
	    {
	        // Without a cascading modal instance the click does nothing, and the same holds for
	        // submit below.
	        if (BlazoredModal is not null)
	        {
		        await BlazoredModal.CancelAsync();
	        }
	    }

	    private async Task OnSubmitClick()
	    {
	        if (BlazoredModal is not null)
	        {
		        await BlazoredModal.CloseAsync(Blazored.Modal.Services.ModalResult.Ok(true));
	        }
	    }
	}
}
