/*
 * Plugs the dashboard into the host. Load registers this assembly's view-model classes with the
 * Autofac container. OnInitialized runs later with the built service provider and places the news,
 * updates and backup views into their named regions.
 */
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using GalleTec.Utility.IoC.Abstractions;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Modularity;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.Dashboard.Views;
using System;
using System.Reflection;

namespace ObroRio.OssAccess.Presentation.Dashboard;

public class DashboardModule : Autofac.Module, IModule
{
    public void OnInitialized(IServiceProvider serviceProvider)
    {
        var regionManager = serviceProvider.GetService<IRegionManager>();

        // If no region manager is registered, the views are left unplaced and no error is raised.
        if (regionManager is not null)
        {
            regionManager.RegisterViewWithRegion<NewsView>("newsView");
            regionManager.RegisterViewWithRegion<UpdatesView>("updatesView");
            regionManager.RegisterViewWithRegion<BackupRecoveryView>("backupRecoveryView");
        }
    }

    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterAssemblyTypes(typeof(DashboardModule).Assembly)
            .Where(a => a.IsSubclassOf(typeof(ViewModel)));
        base.Load(builder);
    }
}
