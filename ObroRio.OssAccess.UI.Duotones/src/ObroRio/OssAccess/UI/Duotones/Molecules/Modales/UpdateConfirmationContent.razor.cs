/*
 * Body of a Blazored modal asking to confirm an update. Cancel dismisses the cascaded modal
 * instance, submit closes it with an Ok result carrying true, and the title and announcement texts
 * arrive as parameters.
 */
using Blazored.Modal;
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Modales;

public partial class UpdateConfirmationContent
{
    [CascadingParameter] BlazoredModalInstance BlazoredModal { get; set; } = default!;
    [Parameter] public string? Title { get; set; }
    [Parameter] public string? Description { get; set; }
    [Parameter] public string? AnnouncementTitle { get; set; }
    [Parameter] public string? AnnouncementDescription { get; set; }

    async Task OnCancelClick()
    {
        // Both handlers do nothing when no modal instance is cascaded.
        if (BlazoredModal is not null)
        {
            await BlazoredModal.CancelAsync();
        }
    }

    async void OnSubmitClick()
    {
        if (BlazoredModal is not null)
        {
            await BlazoredModal.CloseAsync(ModalResult.Ok(true));
        }
    }

    [Inject]
    IStringLocalizer<CommonStrings> localizer { get; set; } = default!;
}
