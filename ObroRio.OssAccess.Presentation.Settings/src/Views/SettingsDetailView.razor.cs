/*
 * Serves the /settings page, bound to SettingsDetailViewModel through MvvmComponentBase. It also
 * acts as the layout that wraps settings subpages, and sits inside DuotonesLayout.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Settings.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Layouts;

namespace ObroRio.OssAccess.Presentation.Settings.Views;

[Layout(typeof(DuotonesLayout))]
[Route("/settings")]
public partial class SettingsDetailView : MvvmComponentBase<SettingsDetailViewModel>
{
    /// <summary>
    /// Holds the subpage content when this view is used as a layout. It stays null when /settings
    /// is visited directly.
    /// </summary>
    [Parameter] public RenderFragment? Body { get; set; }

    [Inject] private IStringLocalizer<CommonStrings> localizer { get; set; } = null!;
}
