/*
 * Starts the OssAccess web host. It settles the data folder, adds the database location to the
 * configuration and registers Blazor, localization, modal and MVVM services. It then hands the
 * container to Autofac through OssAccessStartup and initializes the modules after the build,
 * before the request pipeline is set up and the app runs.
 */
using Autofac.Extensions.DependencyInjection;
using Blazored.Modal;
using MvvmBlazor.Extensions;
using ObroRio.OssAccess.Core.Modularity;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Host;
using ObroRio.OssAccess.Host.Adapters;
using ObroRio.OssAccess.Host.Components;

var builder = WebApplication.CreateBuilder(args);
// Serves the framework's and the libraries' web assets when run from the build output.
builder.WebHost.UseStaticWebAssets();

// The data folder holds the LiteDB file and the downloaded updates.
var dataDirectory = builder.Configuration["OssAccess:DataDirectory"] is { Length: > 0 } configured
    ? configured
    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "OssAccess");
// The folder must exist before the source is added, because its Load reads and can write
// preferences.json there.
Directory.CreateDirectory(dataDirectory);
builder.Configuration.Sources.Add(new DatabaseLocationConfiguration(dataDirectory));
// The UI kit reads its icons from here.
builder.Configuration["host.ContentRootPath"] = builder.Environment.WebRootPath;

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddLocalization();
builder.Services.AddBlazoredModal();
builder.Services.AddMvvm();
builder.Services.Configure<AppSettings>(builder.Configuration.GetSection("AppSettings"));

IModuleCatalog catalog = null;
// Autofac calls this lambda during Build, so catalog is set by the time Initialize receives it.
builder.Host.UseServiceProviderFactory(new AutofacServiceProviderFactory(containerBuilder =>
    catalog = OssAccessStartup.ConfigureContainer(containerBuilder, dataDirectory)));

var app = builder.Build();
// Must follow Build; called earlier, catalog would still be null.
OssAccessStartup.Initialize(catalog, app.Services);

// Requests that end in an error status without a body are executed again as /not-found in a fresh
// service scope.
app.UseStatusCodePagesWithReExecute("/not-found", createScopeForStatusCodePages: true);
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>()
   .AddInteractiveServerRenderMode()
   .AddAdditionalAssemblies(OssAccessStartup.RoutableAssemblies);

app.Run();
