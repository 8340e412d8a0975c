/*
 * Blazor code-behind for a view bound to PeripheralDetailViewModel through MvvmViewBase, adding
 * only an injected localizer for common strings.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Peripherals.Presentation.ViewModels;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.UI.Duotones.Atoms.DescriptionLists;
using ObroRio.OssAccess.UI.Duotones.Molecules;

namespace ObroRio.OssAccess.Peripherals.Presentation.Views;

public partial class PeripheralDetailView : MvvmViewBase<PeripheralDetailViewModel> {
    /// <summary>
    /// Blazor fills this after construction and before lifecycle methods run, so it is still null
    /// inside the constructor.
    /// </summary>
    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; } = null!;
}
