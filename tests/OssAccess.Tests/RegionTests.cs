using Autofac;
using Autofac.Extensions.DependencyInjection;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Modularity;
using ObroRio.OssAccess.Core.Regions;
using ObroRio.OssAccess.Host;
using ObroRio.OssAccess.UI.Components;
using ObroRio.OssAccess.UI.Duotones.Layouts;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using Xunit;

namespace OssAccess.Tests;

/// <summary>
/// The program's start: the modules in the catalog fill the regions once the container is built,
/// and the layout renders what they registered.
/// </summary>
[Collection(nameof(TestHost))]
public class RegionTests
{
    /// <summary>
    /// A module as the parts write them: it puts a view into the logo bar and a navigation entry
    /// (data, no view) beside it.
    /// </summary>
    public class LogoBarModule : Autofac.Module, GalleTec.Utility.IoC.Abstractions.IModule
    {
        public void OnInitialized(IServiceProvider serviceProvider)
        {
            var regionManager = serviceProvider.GetRequiredService<IRegionManager>();
            // The program's own logo bar view stands in that region too; "counters" holds the counter alone.
            foreach (var region in new[] { Regions.LogoBar, "counters" })
            {
                regionManager.RegisterViewWithRegion(region, () => new NavigationItem("Component", "/component-list"));
                regionManager.RegisterViewWithRegion<Counter>(region, new() { ["Title"] = "Jarvis", ["Count"] = 3 });
            }
        }
    }

    private static async Task<string> RenderAsync<TComponent>(IServiceProvider services, Dictionary<string, object> parameters)
        where TComponent : IComponent
    {
        await using var renderer = new HtmlRenderer(services, NullLoggerFactory.Instance);
        return await renderer.Dispatcher.InvokeAsync(async () =>
            (await renderer.RenderComponentAsync<TComponent>(ParameterView.FromDictionary(parameters))).ToHtmlString());
    }

    // The program's header views take the page address and the browser's scripts from the circuit.
    private static IServiceProvider Start() =>
        Screens.ScreenHost.Start(addModules: (builder, catalog) => builder.AddModule<LogoBarModule>(catalog));

    [Fact]
    public async Task TheLayoutShowsWhatTheModulesRegisteredInItsRegions()
    {
        var services = Start();

        var html = await RenderAsync<DuotonesLayout>(services, new()
        {
            [nameof(DuotonesLayout.Body)] = (RenderFragment)(body => body.AddContent(0, "the page"))
        });

        Assert.Matches(new Regex("<header class=\"header\">.*<div class=\"counter\">.*Jarvis.*3.*</header>\\s*the page", RegexOptions.Singleline), html);
        Assert.DoesNotContain("/component-list", html);
    }

    [Fact]
    public async Task ARegionHandsItsOwnParametersOverTheRegisteredOnes()
    {
        var services = Start();

        var html = await RenderAsync<RegionComponent>(services, new()
        {
            [nameof(RegionComponent.Region)] = "counters",
            [nameof(RegionComponent.Parameters)] = new Dictionary<string, object> { ["Title"] = "Peripheral" }
        });

        Assert.Contains("Peripheral", html);
        Assert.DoesNotContain("Jarvis", html);
        Assert.Contains(">3<", html);
        Assert.Empty(await RenderAsync<RegionComponent>(services, new() { [nameof(RegionComponent.Region)] = "empty" }));
    }
}
