/*
 * Renders the entry point for connecting a component in one of three forms: a caller-supplied
 * ContentTemplate that receives the search command, a TileAction when IsTileAction is set, or a
 * ButtonCommand otherwise. In both built-in forms the command is ComponentSearchCommand, the label
 * is the localized ConnectComponent string, and the control is disabled whenever the view model's
 * IsEnabled is false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Components.Presentation.ViewModels;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using System.Windows.Input;

namespace ObroRio.OssAccess.Components.Presentation.Views
{
    public class ComponentSearchView : MvvmViewBase<ComponentSearchViewModel>
    {
        [Parameter]
        public bool IsTileAction { get; set; }
        
        [Parameter] public RenderFragment<ICommand> ContentTemplate { get; set; }

        [Inject]
        private IStringLocalizer<CommonStrings> localizer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A supplied template takes precedence over IsTileAction; the caller then receives
            // only the command and handles its own label and disabled state.
            if (ContentTemplate != null)
            {
                builder.AddContent(12, ContentTemplate((ICommand)BindingContext.ComponentSearchCommand));
                return;
            }

            if (IsTileAction)
            {
                builder.OpenComponent<TileAction>(0);
                builder.AddComponentParameter(1, "Type", "image");
                builder.AddComponentParameter(2, "Image", Icons.ComponentConnect);
                builder.AddComponentParameter(3, "Text", localizer["ConnectComponent"].Value);
                builder.AddComponentParameter(4, "Command", (ICommand)BindingContext.ComponentSearchCommand);
                // Disabled is the negation of IsEnabled, passed as a nullable bool, e.g. IsEnabled
                // false gives Disabled true.
                builder.AddComponentParameter(5, "Disabled", (bool?)!BindingContext.IsEnabled);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<ButtonCommand>(6);
            builder.AddComponentParameter(7, "class", "icon-text");
            builder.AddComponentParameter(8, "Icon", Icons.ComponentConnected);
            builder.AddComponentParameter(9, "Text", localizer["ConnectComponent"].Value);
            builder.AddComponentParameter(10, "Command", (ICommand)BindingContext.ComponentSearchCommand);
            // Same disabled rule as the tile form, so both forms follow IsEnabled in the same way.
            builder.AddComponentParameter(11, "Disabled", (bool?)!BindingContext.IsEnabled);
            builder.CloseComponent();
        }
    }
}
