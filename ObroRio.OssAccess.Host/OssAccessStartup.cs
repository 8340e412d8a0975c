using System.Reflection;
using Autofac;
using FluentValidation;
using ObroRio.Common.Persistence;
using ObroRio.Common.Persistence.Storage;
using ObroRio.Common.UpdateDownload;
using ObroRio.OssAccess.ApplicationUpdate;
using ObroRio.OssAccess.Components;
using ObroRio.OssAccess.Core.Culture;
using ObroRio.OssAccess.Core.Modularity;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Host.Adapters;
using ObroRio.OssAccess.ImportExport.HostSystem;
using ObroRio.OssAccess.Infrastructure;
using ObroRio.OssAccess.Infrastructure.LiteDb;
using ObroRio.OssAccess.InterCom;
using ObroRio.OssAccess.InterCom.Serial;
using ObroRio.OssAccess.Peripherals;
using ObroRio.OssAccess.Presentation.Dashboard;
using ObroRio.OssAccess.Presentation.GlobalSearch;
using ObroRio.OssAccess.Presentation.Projects;
using ObroRio.OssAccess.Presentation.Settings;
using ObroRio.OssAccess.Presentation.StatusBar;
using ObroRio.OssAccess.UI.Duotones;
using Prism.Events;

namespace ObroRio.OssAccess.Host;

/// <summary>
/// What the program registers and starts beside the ASP.NET Core services: the modules of the
/// parts, recorded in the module catalog, and the services no module registers.
/// </summary>
public static class OssAccessStartup
{
    /// <summary>
    /// The assemblies whose pages the router serves, besides the host's own.
    /// </summary>
    public static Assembly[] RoutableAssemblies { get; } =
    [
        typeof(DashboardModule).Assembly,
        typeof(GlobalSearchModule).Assembly,
        typeof(ProjectsModule).Assembly,
        typeof(SettingsModule).Assembly
    ];

    public static IModuleCatalog ConfigureContainer(ContainerBuilder builder, string dataDirectory)
    {
        var catalog = builder.AddModularity();

        builder.AddModule<UIDuotonesModule>(catalog);
        builder.AddModule<UpdateDownloadModule>(catalog);
        builder.AddModule<InfrastructureModule>(catalog);
        builder.AddModule<LiteDbModule>(catalog);
        builder.AddModule<CommunicationModule>(catalog);
        builder.AddModule<InterComSerialModule>(catalog);
        builder.AddModule<ApplicationUpdateModule>(catalog);
        builder.AddModule<ComponentModule>(catalog);
        builder.AddModule<ImportExportHostSystemModule>(catalog);
        builder.AddModule<PeripheralModule>(catalog);
        builder.AddModule<DashboardModule>(catalog);
        builder.AddModule<GlobalSearchModule>(catalog);
        builder.AddModule<ProjectsModule>(catalog);
        builder.AddModule<SettingsModule>(catalog);
        builder.AddModule<StatusBarModule>(catalog);
        builder.RegisterModule(new PlatformAdaptersModule(dataDirectory, Path.Combine(dataDirectory, "files")));

        builder.RegisterType<RegionManager>().As<IRegionManager>().SingleInstance();
        builder.RegisterType<CultureManager>().As<ICultureManager>().SingleInstance();
        builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
        // The forms' validators take the localizer: the form validator takes them from here.
        builder.RegisterAssemblyTypes(typeof(ProjectsModule).Assembly, typeof(SettingsModule).Assembly)
            .AsClosedTypesOf(typeof(IValidator<>));

        // The update download writes what the updaters read: both keep to the same folder.
        var updateDirectory = Path.Combine(dataDirectory, "updates");
        builder.RegisterInstance(new FilePersistenceService(updateDirectory)).As<IPersistenceService>();
        builder.RegisterInstance(new FileStorageAdapter(updateDirectory)).As<IStorageAdapter>();

        return catalog;
    }

    /// <summary>
    /// Once the container is built, each module fills its regions; then the configured culture
    /// applies (its settings come with the infrastructure part).
    /// </summary>
    public static void Initialize(IModuleCatalog catalog, IServiceProvider services)
    {
        foreach (var module in catalog.Modules)
        {
            if (module.Module is GalleTec.Utility.IoC.Abstractions.IModule initializable)
                initializable.OnInitialized(services);
        }

        if (services.GetService(typeof(ISettingsService)) != null)
            ((ICultureManager)services.GetService(typeof(ICultureManager))).ApplyCurrentCulture();
    }
}
