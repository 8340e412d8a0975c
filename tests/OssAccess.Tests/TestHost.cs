/*
 * Builds the program's container from a data folder: a configuration source points at that folder,
 * the framework services are copied into an Autofac builder, OssAccessStartup adds the program's
 * registrations, and the caller's addModules runs last. The built provider is then passed to
 * OssAccessStartup.Initialize together with the module catalog.
 */
using System.Reflection;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Blazored.Modal;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ObroRio.OssAccess.Core.Modularity;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Host;
using ObroRio.OssAccess.Host.Adapters;

namespace OssAccess.Tests;

/// <summary>
/// The program's container as Program.cs builds it, on a data folder of the test's own.
/// </summary>
public static class TestHost
{
    // The application update manager reads the program's version from the entry assembly.
    static TestHost() => Assembly.SetEntryAssembly(typeof(OssAccessStartup).Assembly);

    public static IServiceProvider Start(string dataDirectory, Action<ContainerBuilder, IModuleCatalog> addModules = null)
    {
        var configuration = new ConfigurationManager();
        configuration.Sources.Add(new DatabaseLocationConfiguration(dataDirectory));
        var services = new ServiceCollection();
        services.AddSingleton<IConfiguration>(configuration);
        services.AddLogging();
        services.AddLocalization();
        services.AddBlazoredModal();
        services.Configure<AppSettings>(configuration.GetSection("AppSettings"));

        var builder = new ContainerBuilder();
        builder.Populate(services);
        var catalog = OssAccessStartup.ConfigureContainer(builder, dataDirectory);
        // Running after ConfigureContainer lets a test's registration win over the program's,
        // since Autofac uses the last one registered.
        addModules?.Invoke(builder, catalog);
        var provider = new AutofacServiceProvider(builder.Build());
        // Initialize needs the built provider, so it can only run after Build.
        OssAccessStartup.Initialize(catalog, provider);
        return provider;
    }

    /// <summary>
    /// Each call gets a new empty temporary folder.
    /// </summary>
    public static IServiceProvider Start() => Start(Directory.CreateTempSubdirectory().FullName);
}
