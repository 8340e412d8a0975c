/*
 * Renders one secondary-styled ButtonCommand that runs the view model's LaunchIndicationCommand,
 * labelled with the localized JarvisLegicLaunch text and disabled while the view model's IsEnabled
 * is false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Peripherals.Presentation.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.Peripherals.Presentation.Views;

public class LaunchIndicationView : MvvmViewBase<MediumSearchViewModel>
{
    [Inject] private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers are fixed literals so Blazor's diff can match each parameter across
        // renders.
        builder.OpenComponent<ButtonCommand>(0);
        builder.AddComponentParameter(1, "Class", "secondary");
        builder.AddComponentParameter(2, "Command", BindingContext.LaunchIndicationCommand);
        builder.AddComponentParameter(3, "Text", localizer["JarvisLegicLaunch"].Value);
        builder.AddComponentParameter(4, "Disabled", !BindingContext.IsEnabled);
        builder.CloseComponent();
    }
}
