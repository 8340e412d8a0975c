/*
 * Renders the medium search entry point for a MediumSearchViewModel: by default an image tile
 * bound to MediumSearchCommand, or, when the parent supplies ContentTemplate, the template's
 * output for that same command. Only the default tile gets the IsEnabled-based disabled state.
 */
using System.Windows.Input;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Peripherals.Presentation.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Molecules;

namespace ObroRio.OssAccess.Peripherals.Presentation.Views;

public class MediumSearchView : MvvmViewBase<MediumSearchViewModel>
{
    [Inject] private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

    [Parameter] public RenderFragment<ICommand>? ContentTemplate { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Without a template the tile is rendered and the method returns early, so the template
        // branch below runs only when ContentTemplate is set.
        if (ContentTemplate == null)
        {
            builder.OpenComponent<TileAction>(0);
            builder.AddComponentParameter(1, "Type", "image");
            builder.AddComponentParameter(2, "Image", "medium-scan");
            builder.AddComponentParameter(3, "Text", localizer["MediumSearch"].Value);
            builder.AddComponentParameter(4, "Command", BindingContext.MediumSearchCommand);
            builder.AddComponentParameter(5, "Disabled", !BindingContext.IsEnabled);
            builder.CloseComponent();
            return;
        }

        // Sequence 6 is distinct from the tile's numbers, so switching between template and tile
        // across renders is diffed as different content.
        builder.AddContent(6, ContentTemplate(BindingContext.MediumSearchCommand));
    }
}
