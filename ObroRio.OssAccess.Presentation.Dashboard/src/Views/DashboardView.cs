/*
 * Serves the application's root route inside the Duotones layout and renders a single Tile
 * component with no parameters.
 */
using Microsoft.AspNetCore.Components;
using ObroRio.OssAccess.UI.Duotones.Layouts;

namespace ObroRio.OssAccess.Presentation.Dashboard.Views;

[Route("/")]
[Layout(typeof(DuotonesLayout))]
public class DashboardView : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Tile>(0);
        __builder.CloseComponent();
    }
}
