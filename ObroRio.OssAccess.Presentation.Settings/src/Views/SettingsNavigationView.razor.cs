/*
 * Renders a single TileAction that links to "/settings/general", with a localized text and title.
 * It is built by hand in BuildRenderTree, using constant sequence numbers 0 to 5 as Blazor's
 * render-tree diffing expects.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.Presentation.Settings.Views
{
    public class SettingsNavigationView : ComponentBase
    {
        [Inject] private IStringLocalizer<CommonStrings> localizer { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TileAction>(0);
            builder.AddComponentParameter(1, "Type", "text");
            builder.AddComponentParameter(2, "Icon", Icons.Settings);
            // The cast turns the LocalizedString into its plain string value, because the
            // parameter is passed untyped.
            builder.AddComponentParameter(3, "Text", (string)localizer["Configure"]);
            builder.AddComponentParameter(4, "Title", (string)localizer["Settings"]);
            builder.AddComponentParameter(5, "Url", "/settings/general");
            builder.CloseComponent();
        }
    }
}
