/*
 * Code-behind for the status bar that opens a modal showing the "peripheralStatusView" region in a
 * custom layout. The modal field acts as an open guard: showDetails does nothing while a modal is
 * shown.
 */
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Presentation.StatusBar.ViewModels;
using Microsoft.AspNetCore.Components;
using Blazored.Modal;
using Blazored.Modal.Services;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.UI.Duotones.Molecules.Modales;

namespace ObroRio.OssAccess.Presentation.StatusBar.Views;

public partial class StatusBarView : MvvmComponentBase<StatusBarViewModel>
{
    [Inject]
    private IModalService modalService { get; set; } = null!;

    private IModalReference? modal;

    private async void showDetails()
    {
        if (modal == null)
        {
            var parameter = new ModalParameters();
            parameter.Add("ContentRegion", "peripheralStatusView");
            parameter.Add("Class", "no-pad open top-right");
            parameter.Add("CloseOnBackdrop", true);
            ModalOptions options = new() { UseCustomLayout = true };
            modal = modalService.Show<Modal>(string.Empty, parameter, options);
            // The field is cleared only after the modal's result completes, so a later call can
            // open it again.
            await modal.Result;
            modal = null;
        }
    }
}
