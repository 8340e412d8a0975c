/*
 * Renders the dashboard body as a main element: a projects section hosting the RecentProjects
 * region, then a tiles section with one keyed div per entry of TileRegions, each hosting a
 * RegionComponent for that region.
 */
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.Core.Regions;

namespace ObroRio.OssAccess.UI.Duotones.Layouts;

/// <summary>
/// The dashboard body: the recent projects and one tile per dashboard region, each showing the
/// views the modules registered with it.
/// </summary>
public class Tile : ComponentBase
{
    /// <summary>
    /// The order of this array is the order of the tiles on the dashboard; adding a region name
    /// here adds a tile.
    /// </summary>
    private static readonly string[] TileRegions =
    [
        Regions.ComponentSearchCommandDashboard,
        Regions.SettingsView,
        Regions.BackupRecoveryView,
        Regions.UpdatesView,
        Regions.NewsView
    ];

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "main");
        builder.AddAttribute(1, "class", "view dashboard");
        builder.OpenElement(2, "section");
        builder.AddAttribute(3, "class", "dashboard-projects");
        builder.OpenComponent<RegionComponent>(4);
        builder.AddAttribute(5, "Region", Regions.RecentProjects);
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(6, "section");
        builder.AddAttribute(7, "class", "dashboard-tiles");
        foreach (var region in TileRegions)
        {
            builder.OpenElement(8, "div");
            // Keying each tile by its region name lets the diff match tiles by region rather than
            // by position.
            builder.SetKey(region);
            builder.AddAttribute(9, "class", "tile");
            builder.OpenComponent<RegionComponent>(10);
            builder.AddAttribute(11, "Region", region);
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
    }
}
