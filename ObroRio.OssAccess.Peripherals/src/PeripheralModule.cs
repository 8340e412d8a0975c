/*
 * Registers this assembly's view models, a named peripheral updater and a shared peripheral
 * service with Autofac in Load, and places the peripheral status and medium search views into
 * named regions in OnInitialized. OnInitialized quietly does nothing when no region manager can be
 * resolved.
 */
using System;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Features.AttributeFilters;
using Microsoft.Extensions.DependencyInjection;
using GalleTec.Utility.IoC.Abstractions;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Modularity;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Peripherals.Presentation.Views;
using ObroRio.OssAccess.Peripherals.Services;
using ObroRio.OssAccess.Presentation.Common.ViewModels;

namespace ObroRio.OssAccess.Peripherals;

/// <summary>
/// This module registers the graphical outputs and services for the peripherals.
/// - Creation of the peripheral status view.
/// - Creation of the medium search view.
/// </summary>
public class PeripheralModule : Autofac.Module, IModule
{
    /// <inheritdoc />
    public void OnInitialized(IServiceProvider serviceProvider)
    {
        IRegionManager? regionManager = serviceProvider.GetService<IRegionManager>();
        if (regionManager == null)
        {
            return;
        }

        // The region names are string keys, so they must match the region names declared by the
        // hosting views exactly.
        regionManager.RegisterViewWithRegion<PeripheralDetailView>("peripheralStatusView");
        regionManager.RegisterViewWithRegion<MediumSearchView>("mediumSearchCommand");
    }

    /// <inheritdoc />
    protected override void Load(ContainerBuilder builder)
    {
        // Each type in this assembly deriving from ViewModel is registered as itself, and
        // attribute filtering lets constructor parameters with key filter attributes receive named
        // registrations such as the "peripheral" updater.
        builder.RegisterAssemblyTypes(typeof(PeripheralModule).Assembly).Where(a => a.IsSubclassOf(typeof(ViewModel))).WithAttributeFiltering();

        // Consumers must ask for the "peripheral" key, and every resolve creates a new updater.
        builder.RegisterType<PeripheralUpdater>().Named<IUpdater>("peripheral").InstancePerDependency();

        // A single instance means every consumer shares one peripheral cache and one set of event
        // subscriptions.
        builder.RegisterType<PeripheralService>().As<IPeripheralService>().SingleInstance();
        base.Load(builder);
    }
}
