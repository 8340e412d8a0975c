using Autofac;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.JSInterop;
using ObroRio.OssAccess.Core.Modularity;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.UI.Duotones;
using System.Text.Json;
using Xunit;

namespace OssAccess.Tests.Screens;

/// <summary>
/// The program's container (<see cref="TestHost"/>) with what a browser circuit adds to it: the
/// page address and the browser's scripts.
/// </summary>
public static class ScreenHost
{
    /// <summary>The browser side: records the script calls.</summary>
    public class Browser : IJSRuntime
    {
        public List<string> Calls { get; } = [];

        /// <summary>The notifications shown: "type: message".</summary>
        public List<string> Notifications { get; } = [];

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object[] args)
        {
            Calls.Add(identifier);
            if (identifier == InteropFunctions.TriggerNotification && JsonSerializer.SerializeToNode(args[0]) is { } options)
                Notifications.Add($"{options["notificationType"]}: {options["message"]}");
            return ValueTask.FromResult(default(TValue));
        }

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object[] args) =>
            InvokeAsync<TValue>(identifier, args);
    }

    /// <summary>The address bar: a navigation moves it and tells the listeners.</summary>
    public class Location : NavigationManager
    {
        public Location(string uri) => Initialize("http://127.0.0.1/", "http://127.0.0.1" + uri);

        protected override void NavigateToCore(string uri, bool forceLoad)
        {
            Uri = ToAbsoluteUri(uri).ToString();
            NotifyLocationChanged(false);
        }

        /// <summary>The browser holds a navigation while a page's changing handler runs.</summary>
        protected override void SetNavigationLockState(bool value)
        {
        }
    }

    public static IServiceProvider Start(string uri = "/", Browser browser = null, Action<ContainerBuilder, IModuleCatalog> addModules = null)
    {
        // A program that starts has no form with pending edits (the flag is static).
        ApplicationInformation.FormHasPendingEdits = false;
        return TestHost.Start(Directory.CreateTempSubdirectory().FullName, (builder, catalog) =>
        {
            builder.RegisterInstance(new Location(uri)).As<NavigationManager>();
            builder.RegisterInstance(browser ?? new Browser()).As<IJSRuntime>();
            addModules?.Invoke(builder, catalog);
        });
    }

    public static async Task<string> RenderAsync<TComponent>(IServiceProvider services, Dictionary<string, object> parameters)
        where TComponent : IComponent
    {
        await using var renderer = new HtmlRenderer(services, NullLoggerFactory.Instance);
        return await renderer.Dispatcher.InvokeAsync(async () =>
        {
            var page = await renderer.RenderComponentAsync<TComponent>(ParameterView.FromDictionary(parameters));
            // What the page's events posted to its view models (UIThread handlers) runs first.
            await Task.Yield();
            await page.QuiescenceTask;
            return page.ToHtmlString();
        });
    }

    /// <summary>Waits for what a handler the program does not await (async void) brings about.</summary>
    public static async Task WaitFor(Func<bool> condition)
    {
        for (var i = 0; i < 100 && !condition(); i++)
            await Task.Delay(50);
        Assert.True(condition());
    }

    public static Project AddProject(IServiceProvider services, string name)
    {
        var project = Project.Create(name, "D325", 2, 1, "Bern", null, null);
        services.GetRequiredService<IProjectService>().Add(project);
        return project;
    }

    public static Site AddSite(IServiceProvider services, Project project, int siteId, string name, params string[] doors)
    {
        var site = Site.Create(siteId, name);
        services.GetRequiredService<ISiteService>().Add(project.Id, site, null, null);
        for (var door = 0; door < doors.Length; door++)
            services.GetRequiredService<IComponentService>().Add(site.Id, Component.Create(101 + door, [], doors[door], null, 5, 20, ComponentType.Knob));
        return site;
    }
}
