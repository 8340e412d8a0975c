using Autofac;
using Autofac.Features.AttributeFilters;
using Microsoft.Extensions.DependencyInjection;
using GalleTec.Utility.IoC.Abstractions;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Modularity;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.Projects.Commands;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.Presentation.Projects.Views;

namespace ObroRio.OssAccess.Presentation.Projects;

/// <summary>
/// Registers the project, site and component screens' view models, the commands they share and
/// the component filter; puts the recent projects into the dashboard.
/// </summary>
public class ProjectsModule : Autofac.Module, IModule
{
    public void OnInitialized(IServiceProvider serviceProvider)
    {
        var regionManager = serviceProvider.GetService<IRegionManager>();
        regionManager?.RegisterViewWithRegion<RecentProjectsView>("recentProjects");
    }

    protected override void Load(ContainerBuilder builder)
    {
        // Attribute filtering lets the component detail take the component updater by its key.
        builder.RegisterAssemblyTypes(typeof(ProjectsModule).Assembly)
            .Where(a => a.IsSubclassOf(typeof(ViewModel)))
            .WithAttributeFiltering();
        builder.RegisterType<ComponentFilter>().As<IComponentFilter>();
        // The views and view models of a component meet through these commands; the sync form's
        // and the description form's edit commands stay apart, each interface has its own instance.
        builder.RegisterType<ComponentApplicationCommands>().As<IComponentApplicationCommands>().SingleInstance();
        builder.RegisterType<ComponentApplicationCommands>().As<IComponentEditFormApplicationCommands>().SingleInstance();
        builder.RegisterType<ComponentApplicationCommands>().As<IComponentDescriptionEditFormApplicationCommands>().SingleInstance();
        base.Load(builder);
    }
}
