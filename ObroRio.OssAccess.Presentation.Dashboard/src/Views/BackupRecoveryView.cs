/*
 * Renders the dashboard's backup-and-recovery tile: a text tile with the backup icon and localized
 * title and button text. Its command is the view model's ShowModalCommand, so pressing it opens
 * the backup and recovery modal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Dashboard.ViewModels;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using System.Windows.Input;

namespace ObroRio.OssAccess.Presentation.Dashboard.Views;

public class BackupRecoveryView : MvvmViewBase<BackupRecoveryViewModel>
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<TileAction>(0);
        __builder.AddComponentParameter(1, "Type", "text");
        __builder.AddComponentParameter(2, "Icon", Icons.Backup);
        // If the localizer was not injected, the null-conditional access passes null for the text
        // and title instead of throwing.
        __builder.AddComponentParameter(3, "Text", (string?)(localizer?["StartNow"]));
        __builder.AddComponentParameter(4, "Title", (string?)(localizer?["BackupAndRecovery"]));
        __builder.AddComponentParameter(5, "Command", (ICommand?)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ICommand>(BindingContext.ShowModalCommand)));
        __builder.CloseComponent();
    }

    [Inject]
    IStringLocalizer<CommonStrings>? localizer { get; set; }
}
