/*
 * Renders an optional secondary button that cancels the cascading modal and an optional primary
 * ButtonCommand whose label is localized from PrimaryName. The primary button runs a local
 * SubmitCommand. If any command is registered with the shared modal submit command, that shared
 * command is executed instead of closing, which lets content such as
 * LegicLaunchDataSelectionContent supply its own result. Otherwise the modal closes with Ok(true).
 */
using Blazored.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Prism.Commands;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.UI.Duotones.Commands;
using System.Linq;
using System.Threading.Tasks;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Modales
{
    public class ModalActions : ComponentBase
    {
        [CascadingParameter] BlazoredModalInstance BlazoredModal { get; set; } = default!;
        [Parameter] public string? SecondaryName { get; set; }
        [Parameter] public string? PrimaryName { get; set; }
        [Parameter] public string? Type { get; set; }

        [Inject] private IModalApplicationCommands modalApplicationCommands { get; set; } = default!;
        [Inject] private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

        /// <summary>
        /// Created once in OnInitialized, so every render hands the same command instance to
        /// ButtonCommand.
        /// </summary>
        DelegateCommand SubmitCommand = default!;
        protected override void OnInitialized()
        {
	        SubmitCommand = new(OnSubmitClick);
            base.OnInitialized();
        }
        async Task OnCancelClick()
        {
            if (BlazoredModal is not null)
            {
                await BlazoredModal.CancelAsync();
            }
        }
        /// <summary>
        /// Declared async void to fit the synchronous action that DelegateCommand takes, which
        /// means the command cannot await the close.
        /// </summary>
        async void OnSubmitClick()
        {
            if (BlazoredModal is not null)
            {
                // When any command is registered, submit is delegated to the shared command with a
                // null parameter, and this method does not close the modal itself.
                if(modalApplicationCommands.SubmitCommand.RegisteredCommands.Any())
                {
                    modalApplicationCommands.SubmitCommand.Execute(null);
                }
                else
                {
                    await BlazoredModal.CloseAsync(Blazored.Modal.Services.ModalResult.Ok(true));
                }
            }
        }
	    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	    {
		    // Both buttons are optional. A null name omits its button, and non-null names are used
		    // as localizer keys.
		    if (SecondaryName != null) {
		        {
		            {
		                __builder.OpenElement(0, "button");
		                __builder.AddAttribute(1, "class", "secondary");
		                __builder.AddAttribute(2, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnCancelClick));
		                __builder.AddContent(3, (string)localizer[SecondaryName]);
		                __builder.CloseElement();
		            } 
		        }
		    }

		    if (PrimaryName != null) {
		        {
		            {
		                __builder.OpenComponent<ButtonCommand>(4);
		                // Any Type other than exactly "danger", including null, gets the primary
		                // style.
		                __builder.AddAttribute(5, "Class", (object?)(Type == "danger" ? "danger" : "primary"));
		                __builder.AddAttribute(6, "Command", (object?)this.SubmitCommand);
		                __builder.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
		                                                                                                              __builder2.AddContent(8, (string)localizer[PrimaryName]);
		                                                                                                          }
		                              ));
		                __builder.CloseComponent();
		            } 
		        }
		    }
        }
	}
}
